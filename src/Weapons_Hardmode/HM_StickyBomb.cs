/*
 * A sticky bomb: an attack clones the held bomb to become the new current weapon, and this object
 * becomes the one in flight. On touching a living player ragdoll part it attaches to that part.
 * After a timer it applies explosion damage once and destroys itself.
 */
using UnityEngine;

public class HM_StickyBomb : HM_BaseRangedWeapon
{
	float m_curTimeToBoom = 0;
	bool m_needBoom = false;
	float m_timeToSBoom = 1.0f;

	public float m_expotionRadius = 5f;

	#region Mono

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
		if(m_needBoom)
		{
			// The timer runs only after the bomb has stuck. With m_timeToSBoom at 1, the explosion
			// comes one second after contact.
			m_curTimeToBoom += Time.deltaTime;
			
			if(m_curTimeToBoom >= m_timeToSBoom)
			{
				m_curTimeToBoom = 0;
				Boom();
				m_needBoom = false;
			}
		}
	}

	#endregion
	
	#region Inner

	protected override void Attack()
	{
		if (IsCanBeBought())
		{
			if(!isCanAttack()) return;
			
			Buy();
		
			if(!m_inFlight)
			{
				m_needUpdatePosAndAim = false;
				// The clone is made before m_inFlight is set, so the clone stays ready in hand
				// while this object stops updating its position and aim.
				GameObject go = Instantiate(gameObject, transform.position, transform.rotation, transform.parent);
				go.name = gameObject.name;
				HM_WeaponCreater.instance.SetCurrentWeapon(go);
				m_inFlight = true;
				BaseWeapon.SetLayerRecursively(gameObject, "Default");
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		RagdollPart part = col.gameObject.GetComponent<RagdollPart>();
		if(col.gameObject.tag == "Player" && part != null && !part.isDead)
		{
			
			// Disabling the collider stops later contacts from re-parenting the bomb or restarting
			// the countdown.
			GetComponent<CircleCollider2D>().enabled = false;
			
			m_needBoom = true;
			
			// Parenting to the part makes the bomb move with it.
			transform.parent = part.transform;
		}
	}
	
	void Boom()
	{
		Functions.ExplotionDamageAndImpulse (Game.instance.GetRagdoll(), transform.position, m_expotionRadius, m_damageImpulse, m_damage, 0);
		
		// Damage always applies, but the effect and sound play only when the shared timeout
		// exceeds half of Mine.TIMEOUT_EXPLOSION. Resetting that timeout throttles effects across
		// mines and bombs.
		if (Game.m_timeoutLastMineExplosion > (Mine.TIMEOUT_EXPLOSION / 2))
		{
			GameObject go = PoolManager.instance.mineCenterExplosionPool.GetObject();
			// The pooled effect is handed back to the pool after its particle duration.
			PoolManager.instance.ReturnToPool(PoolManager.instance.mineCenterExplosionPool, go, go.GetComponent<ParticleSystem>().main.duration);
			go.transform.position = transform.position;
			Game.m_timeoutLastMineExplosion = 0;
			
			SoundManager.PlayMineExplosion (1);
		}

		Destroy(this.gameObject);
	}
	#endregion
}
