/*
 * A tesla weapon that tracks player ragdoll colliders inside its trigger. On each paid attack it
 * strikes every tracked body with damage, an impulse, an electrify call and a lightning bolt drawn
 * from the weapon to a random point on the body's polygon. With nothing in range it only spawns
 * idle particles and plays a quieter sound. Lightning objects are kept in a list and destroyed
 * once they report ended and are not set to continue. m_time starts accumulating after the first
 * hitting attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_Tesla : HM_BaseRangedWeapon
{
	List<Lighting> m_lightnings = new List<Lighting>();
	List<Lighting> m_idleLightnings = new List<Lighting>();
	/// <summary>
	/// Filled by OnTriggerStay2D without duplicates and emptied by OnTriggerExit2D. Attack reads
	/// it.
	/// </summary>
	List<GameObject> m_attackingBodies = new List<GameObject>();

	// Unity Editor
	[SerializeField]
	private GameObject m_lightningPref;
	[SerializeField]
	private GameObject m_lightningParent;
	[SerializeField]
	private GameObject m_particles;

	float m_currentLightningDelay = 0;
	Animator m_anim;
	float m_time = 0;
	/// <summary>
	/// Counts attacks that found bodies. Once it is positive, Update adds frame time to m_time.
	/// </summary>
	float m_clicks = 0;

	#region Mono

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		m_ragdoll = Game.instance.GetRagdoll();

		Achievement292.SetDelay(m_attackDelay);
		m_anim = transform.Find("anim").GetComponent<Animator>();
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
		UpdateLightningDel();

		if(m_clicks > 0)
		{
			m_time += Time.deltaTime;
		}
	}

	#endregion

	#region Inner

	void UpdateLightningDel()
	{
		for (int i = 0; i < m_lightnings.Count; i++)
		{
			if(m_lightnings[i].GetEnded() && !m_lightnings[i].m_continue)
			{
				Destroy(m_lightnings[i].gameObject);
				m_lightnings.RemoveAt(i);
				// Stepping back after RemoveAt keeps the element that shifted into the freed slot
				// from being skipped.
				i--;
			}
		}
	}

	void CreateLighting(Vector3 targetPos, bool createParticles)
	{
		GameObject go = Instantiate(m_lightningPref);
		Lighting ligh = go.GetComponent<Lighting>();
		ligh.singleStrike = true;
		ligh.gameObject.SetActive(true);

		Transform a = ligh.transform.Find("A");
		a.position = transform.position;
		
		Transform b = ligh.transform.Find("B");
		b.position = targetPos;
		
		ligh.GetComponent<Lighting>().Init(5);
		ligh.Continue(false);
		go.SetActive(true);

		if (createParticles)
		{
			GameObject go1 = PoolManager.instance.teslaHitPool.GetObject();
			PoolManager.instance.ReturnToPool(PoolManager.instance.teslaHitPool, go1, go1.GetComponent<ParticleSystem>().main.duration);
			go1.transform.position = targetPos;
		}
		
		m_lightnings.Add(ligh);
	}

	protected override void Attack()
	{
		if(!IsCanBeBought()) return;
		if(!isCanAttack()) return;

		if(m_attackingBodies.Count > 0)
		{
			++m_clicks;

			// The count is cached, and the loop can also stop early through the break when the
			// ragdoll dies.
			int lst = m_attackingBodies.Count;
			for(int j = 0; j < lst; j++)
			{				
				PolygonCollider2D collider = m_attackingBodies[j].GetComponent<PolygonCollider2D>();
				
				Vector2[] points = collider.points;
				Vector3 randPos = Vector3.zero;
				// The random point lies on a line between two random polygon vertices, placed as
				// an offset from the collider's position.
				Vector2 a = points[Random.Range(0, points.Length)];
				Vector2 b = points[Random.Range(0, points.Length)];
				randPos = collider.transform.position + Vector3.Lerp(a, b, Random.Range(0f, 1f));
				
				RagdollPart part = collider.GetComponent<RagdollPart>();
				if(!part.isDead)
					m_ragdoll.DealDamage(part.GetPartType(), m_damage, 13, (Vector2)((transform.position - collider.transform.position).normalized * m_damageImpulse));
				
				// Once the ragdoll dies, this body and any later ones get no impulse, lightning or
				// electrify. The delay reset and charge below still happen.
				if(m_ragdoll.isDead()) break;
				
				collider.GetComponent<RagdollPart>().SetImpuls((Vector2)((collider.transform.position - transform.position).normalized * m_damageImpulse));
				CreateLighting(randPos, part.CanBeElectrified());
				part.Electrify();
			}
			// The delay is reset and the charge taken once per attack, however many bodies were
			// hit.
			m_currAttackDelay = 0;
			Buy();
			
			m_anim.SetTrigger("go");

			GameObject go1 = PoolManager.instance.teslaHitPool.GetObject();
			PoolManager.instance.ReturnToPool(PoolManager.instance.teslaHitPool, go1, go1.GetComponent<ParticleSystem>().main.duration);
			go1.transform.position = transform.position;

			SoundManager.PlayMTeslaAttack(_audioSource, 0.7f);
		}
		else
		{
			// The particles are parented to the weapon so they follow it.
			GameObject go = GameObject.Instantiate(m_particles);
			go.transform.position = this.transform.position;
			go.transform.SetParent(this.transform);
			SoundManager.PlayMTeslaAttack(_audioSource, 0.4f);
		}
	}

	#endregion
	
	#region Triggers
	
	void OnTriggerStay2D(Collider2D collision)
	{
		// Stay fires on every physics step while overlapping, so Contains keeps each body listed
		// once.
		if (collision.tag == "Player" && m_attackingBodies.Contains(collision.gameObject) == false)
		{
			m_attackingBodies.Add(collision.gameObject);
		}
	}
	
	void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			m_attackingBodies.Remove (collision.gameObject);
		}
	}
	
	#endregion
}
