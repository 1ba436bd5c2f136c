/*
 * Deals damage, with a cooldown, to player ragdoll parts that enter this trigger, then fades
 * itself out. Init supplies the damage and weapon type and gathers the child particle systems.
 * Each frame, Update runs the 10 s lifetime, the 5 s hit cooldown and the fade, in that order. Two
 * hits or a finished fade both hand the object to Dragon.DestroyParticleOnWall, which OnDestroy
 * also calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireOnWall : MonoBehaviour
{
	float m_currentTimeWork;
	float m_maxTimeWork=10f;
	int m_currentActivationCount;
	int m_maxActivationCount=2;
	float m_currentDelay;
	float m_delay=5f;
	bool m_canFire=true;
	bool m_needFade;
	List<ParticleSystem> m_particles=new List<ParticleSystem>();
	float m_damage;
	int m_weaponType;
	float m_showHideSpeed=4f;
	public void Init(float damage,int weaponType)
	{
		m_damage=damage;
		m_weaponType=weaponType;
		m_particles=new List<ParticleSystem>(transform.GetComponentsInChildren<ParticleSystem>());
	}

	// Update is called once per frame
	void Update()
	{
		UpdateDestroy();
		UpdateCanFire();
		UpdateFade();
	}

	void UpdateFade()
	{
		if (m_needFade)
		{
            // Only the first particle system's alpha is checked, so Init must have found at least
            // one child particle system before the fade starts.
            if (m_particles[0].GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor").a <= 0f)
            {
                Dragon.DestroyParticleOnWall(gameObject);
                return;
            }
            for (int i = 0; i < m_particles.Count; i++)
			{
				Color c = m_particles[i].GetComponent<ParticleSystemRenderer>().material.GetColor("_TintColor");
				c.a -= Time.deltaTime * m_showHideSpeed;
				if (c.a < 0)
					c.a = 0f;
				m_particles[i].GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", c);
			}
		}
	}

	void UpdateDestroy()
	{
		m_currentTimeWork+=Time.deltaTime;
		if (m_currentTimeWork>=m_maxTimeWork)
		{
			m_needFade=true;
		}
	}

	void UpdateCanFire()
	{
		if (!m_canFire)
		{
			m_currentDelay+=Time.deltaTime;
			// The counter resets only here, so a hit at time t allows the next hit no earlier than
			// t + 5 s.
			if (m_currentDelay>=m_delay)
			{
				m_canFire=true;
				m_currentDelay=0f;
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (m_canFire)
		{
			if (collision.tag=="Player")
			{
				// Player-tagged colliders are expected to carry a RagdollPart. Parts that are
				// already dead are ignored and do not start the cooldown.
				if (!collision.gameObject.GetComponent<RagdollPart>().isDead)
				{
					m_canFire=false;
					Game.instance.GetRagdoll().DealDamage(collision.GetComponent<RagdollPart>().GetPartType(),m_damage,m_weaponType, Vector2.zero);
					m_currentActivationCount++;
					// With a maximum of 2, the second accepted hit, at least 5 s after the first,
					// ends the fire before its lifetime runs out.
					if (m_currentActivationCount>=m_maxActivationCount)
					{
						Dragon.DestroyParticleOnWall(gameObject);
                    }

                    Achievement193.Progress();

                }
			}
		}
	}

	public void StartFade()
	{
		m_needFade=true;
	}

	public bool isFading
	{
		get
		{
			return m_needFade;
		}
	}

    private void OnDestroy()
    {
        Dragon.DestroyParticleOnWall(gameObject);
    }
}
