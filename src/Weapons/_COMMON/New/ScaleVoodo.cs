/*
 * Shrinks a ragdoll for a limited time when a live ragdoll part enters its sensor, or enlarges it
 * in big mode. Start picks the small or big child set from m_targetScale and caches that set's
 * animator and particles. StartScale uses a shot, scales the ragdoll and starts a countdown.
 * Update drains the countdown, shows it on the indicator children, switches the animation halfway
 * and restores the ragdoll's scale when time runs out, while BuildingMode cancels a running
 * effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScaleVoodo : BaseWeapon
{
	const int IDLE = 0, READY = 1, ACTIVE = 2, ENDING = 3;
	private float m_targetScale = 0.65f;
	private float m_maxActiveTime = 4f;
	List<ParticleSystem> m_smallParticles = new List<ParticleSystem>();
	List<ParticleSystem> m_bigParticles = new List<ParticleSystem>();
	private float m_currActiveTime;
	private bool m_active;
	List<ParticleSystem> m_particles;
	private Animator m_smallAnim;
	private Animator m_bigAnim;
	private Animator m_anim;
	private Transform m_indicator;

	protected override void Start()
	{
		m_smallParticles.Add(transform.Find("small/particle_outside").GetComponent<ParticleSystem>());
		m_smallParticles.Add(transform.Find("small/particle_inside").GetComponent<ParticleSystem>());
		m_smallParticles.Add(transform.Find("small/particle_circles").GetComponent<ParticleSystem>());
		m_bigParticles.Add(transform.Find("big/particle_outside").GetComponent<ParticleSystem>());
		m_bigParticles.Add(transform.Find("big/particle_inside").GetComponent<ParticleSystem>());
		m_bigParticles.Add(transform.Find("big/particle_circles").GetComponent<ParticleSystem>());
		m_bigAnim = transform.Find("big/scale_anim").GetComponent<Animator>();
		m_smallAnim = transform.Find("small/scale_anim").GetComponent<Animator>();

		// The visual set is fixed here, so BigMode changes the visuals only if it is called before
		// Start; the scale passed to ScaleTo is read again at each StartScale.
		if (m_targetScale > 1f)
		{
			m_anim = m_bigAnim;
			transform.Find("big").gameObject.SetActive(true);
			transform.Find("small").gameObject.SetActive(false);
			m_particles = m_bigParticles;
		}
		else
		{
			m_anim = m_smallAnim;
			transform.Find("small").gameObject.SetActive(true);
			transform.Find("big").gameObject.SetActive(false);
			m_particles = m_smallParticles;
		}

		base.Start();

		m_attackDelay = 4f;
		m_indicator = transform.Find("indicator");
		// m_particles must already be assigned by the branch above, since StopParticles iterates
		// it.
		StopParticles();
		m_indicator.gameObject.SetActive(false);
	}

	protected override void Update()
	{
		base.Update();

		if (m_state == ENDING && m_anim.GetInteger("state") != 1)
		{
			m_anim.SetInteger("state", 1);
		}

		if (m_active)
		{
			m_currActiveTime -= Time.deltaTime;
			// Held at zero on every frame the effect is running.
			m_delay = 0f;
			UpdateIndicator();

			// With m_maxActiveTime 4, the animation moves from ACTIVE to ENDING once less than 2
			// seconds remain.
			if (m_currActiveTime < m_maxActiveTime * 0.5f && m_anim.GetInteger("state") == ACTIVE)
			{
				m_anim.SetInteger("state", ENDING);
			}

			// On timeout, undo everything StartScale set up, ending with ScaleToOriginal.
			if (m_currActiveTime < 0f)
			{
				m_active = false;
				m_anim.SetInteger("state", 0);
				m_indicator.gameObject.SetActive(false);
				StopParticles();
				m_ragdoll.ScaleToOriginal(this);
			}
		}
	}

	public override void BuildingMode()
	{
		base.BuildingMode();
		StopParticles();
		m_indicator.gameObject.SetActive(false);
		m_active = false;
		m_anim.SetInteger("state", 1);
	}

	public override void PlayMode()
	{
		base.PlayMode();
		m_delay = m_attackDelay;
	}

	void StopParticles()
	{
		foreach (ParticleSystem ps in m_particles)
		{
			if (ps.isPlaying)
			{
				ps.Stop();
			}
		}
	}

	void PlayParticles()
	{
		foreach (ParticleSystem ps in m_particles)
		{
			if (ps.isStopped)
			{
				ps.Play();
			}
		}
	}

	public void StartScale(RagdollPart part)
	{
		if (part.IsBoxPartType())
			return;
		
		// Only one scaling runs at a time, and only with ammo left while the weapon state equals
		// ENDING (3).
		if (!m_active &&
			m_ammo > 0 &&
			m_state == ENDING)
		{
			m_active = true;
			Attack(part, 0f);
			ChangeState(ACTIVE);
			PlayParticles();

			m_currActiveTime = m_maxActiveTime;
			m_anim.SetInteger("state", ACTIVE);
			m_indicator.gameObject.SetActive(true);
			UpdateIndicator();
			m_ragdoll.ScaleTo(this, m_targetScale);

			if (m_targetScale > 1f)
			{
				Achievement136.Progress();
			}
		}
	}

	void UpdateIndicator()
	{
		// Fraction of time left; for example, 3 of 4 seconds gives 0.75.
		float v = m_currActiveTime / m_maxActiveTime;

		for (int i = 0; i < m_indicator.childCount; i++)
		{
			// Child i stays visible while v is at least 1 - i/count. With 4 children and v 0.6 the
			// thresholds are 1, 0.75, 0.5 and 0.25, so children 0 and 1 are hidden, 2 and 3 are
			// shown, and lower indices go out first.
			float p = 1f - (float) i / m_indicator.childCount;
			if (p > v)
			{
				m_indicator.GetChild(i).gameObject.SetActive(false);
			}
			else
			{
				m_indicator.GetChild(i).gameObject.SetActive(true);
			}
		}
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		Shot(_part, distance);
	}

	public void BigMode()
	{
		m_targetScale = 1.5f;
	}
}
