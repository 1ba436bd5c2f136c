/*
 * Throws bombs at the target and explodes them on contact with a live ragdoll part. The hovering
 * bomb buys and creates a new bomb through HM_WeaponCreater, initializes it, aims it straight at
 * m_target and launches it with GetThrowForce. Hitting a wall or a box part clears the axe and
 * blackhole flags; hitting a live part explodes once with area damage, doubled after an axe hit.
 * Pooled explosion effects appear at most once per half mine timeout, and the bomb goes to
 * HM_WeaponCreater.DestoryWeapon. Achievement counters track blackhole, axe, water and box-eye
 * state and are released in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class HM_Bomb : HM_BaseRangedWeapon
{
	[SerializeField]
	private TrailRenderer	m_trail0;
	[SerializeField]
	private TrailRenderer	m_trail1;
	
	[SerializeField]
	private GameObject m_hitByAxeSprite;
	[SerializeField]
	private GameObject m_hitByAxeParticles;

	public	float m_expotionRadius	= 5f;
	private float m_timeToSBoom		= 1f;

	private float m_curTimeToBoom;

	private bool m_needBoom;
	private bool m_inited = false;

	private bool m_hitByAxe = false;

	private bool	m_inWater;

	int m_wallHits = 0;

	private TrailRenderer m_trail;
	private bool m_fromBlackHole;

	protected override void Start()
	{
		Init();
	}

	protected void Init()
	{
		// Attack calls Init on a freshly created bomb before its Start, so this flag turns the
		// later Start into a no-op.
		if( m_inited ) return;

		m_inited = true;

		base.Start();

		m_body = GetComponent<Rigidbody2D>();
		m_trail = transform.Find( "white_trail" ).GetComponent<TrailRenderer>();
		m_trail.emitting = false;

		// Registered with HM_Box_eye until OnDestroy removes it.
		HM_Box_eye.AddTarget( transform );
	}

	protected override void Update()
	{
		base.Update();

	}

	bool m_boomed;

	protected override void Attack()
	{
		if( IsCanBeBought() )
		{
			if( !isCanAttack() )
			{
				return;
			}

			// Only the hovering bomb has m_inFlight false; launched bombs never spawn more.
			if( !m_inFlight )
			{
				Buy();

				GameObject bomb = HM_WeaponCreater.instance.CreateWeapon( HM_WeaponType.BOMB, true );

				bomb.transform.position = transform.position;
				bomb.transform.rotation = transform.rotation;
				bomb.name = gameObject.name;

				bomb.GetComponent<HM_Bomb>().Init();

				// instantAim sets the rotation directly toward the hovering bomb's target.
				bomb.GetComponent<HM_Bomb>().UpdateAim( m_target, true );

				bomb.GetComponent<HM_Bomb>().RealAttack();

				SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.HM_DAGGER_THROW, 1f, true, true );
			}
		}
	}

	/// <summary>
	/// Makes the bomb a dynamic, solid body and sets its velocity once from GetThrowForce, so
	/// gravity arcs it back to the target's height after m_flightTime.
	/// </summary>
	protected void RealAttack()
	{
		m_needUpdatePosAndAim = false;

		m_body = GetComponent<Rigidbody2D>();

		m_inFlight = true;

		m_body.bodyType = RigidbodyType2D.Dynamic;

		GetComponent<CircleCollider2D>().isTrigger = false;

		m_body.velocity = GetThrowForce();

		m_trail.emitting = true;
	}

	/// <summary>
	/// Resting against a wall keeps clearing the axe boost every physics step.
	/// </summary>
	private void OnCollisionStay2D( Collision2D collision )
	{
		if( collision.gameObject.tag == "walls" )
		{
			m_fromBlackHole = false;

			HitByAxe( false );
		}
	}

	private void OnCollisionEnter2D( Collision2D col )
	{
		RagdollPart ragdollPart = col.gameObject.GetComponent<RagdollPart>();

		if( col.gameObject.tag == "Player" && ragdollPart != null && !ragdollPart.isDead )
		{
			if( ragdollPart.IsBoxPartType() )
			{
				HitByAxe( false );

				m_fromBlackHole = false;
			}

			if( ragdollPart.GetRagdoll().isOnRocket && !ragdollPart.IsBoxPartType() )
			{
				Achievement297.Progress();
			}

			Boom( ragdollPart );
		}
		else if( col.gameObject.tag == "walls" )
		{
			m_fromBlackHole = false;

			HitByAxe( false );
		}
	}

	private void Boom( RagdollPart ragdollPart )
	{
		// Explodes only once, even if several parts are hit in the same step.
		if( m_boomed ) return;

		m_boomed = true;

		if( !ragdollPart.IsBoxPartType() )
		{
			if( m_hitByAxe )
			{
				Achievement250.Progress();

			}

			if( m_fromBlackHole )
			{
				Achievement275.Progress();
			}

			if( Achievement264.HaveBomb( this ) )
			{
				Achievement265.Bomb();
			}
		}


		float multy = 1;

		// An axe hit doubles damage, e.g. the default 120 becomes 240.
		if( m_hitByAxe ) multy = 2;

		Functions.ExplotionDamageAndImpulse( Game.instance.GetRagdoll(), transform.position, m_expotionRadius, m_damageImpulse, m_damage * multy, 30, gameObject );

		// Visuals and sound are skipped if an explosion happened within half of
		// Mine.TIMEOUT_EXPLOSION; the pooled object returns to its pool after its particle
		// duration.
		if( Game.m_timeoutLastMineExplosion > Mine.TIMEOUT_EXPLOSION / 2f )
		{
			GameObject explosion = PoolManager.instance.mineCenterExplosionPool.GetObject();
			PoolManager.instance.ReturnToPool( PoolManager.instance.mineCenterExplosionPool, explosion, explosion.GetComponent<ParticleSystem>().main.duration );
			explosion.transform.position = transform.position;
			Game.m_timeoutLastMineExplosion = 0f;

			SoundManager.PlayMineExplosion( 1f );

			if( Game.instance.GetRagdoll().isDead() )
			{
				Functions.ChangeLayer( explosion , "fatality" );
			}
		}

		HM_WeaponCreater.instance.DestoryWeapon( gameObject );
	}
	
		Transform	oldTrail;
		Transform	newTrail;
	
		/// <summary>
		/// Swaps the two trail renderers: the one parented to the bomb is detached and left behind,
		/// the other is cleared, reparented at the same local position, and after 0.1 s
		/// SwapTrailsEnd shows it and hides the old one.
		/// </summary>
		public void CopyTrail()
		{
			if (m_trail0.transform.parent == this.gameObject.transform)
			{
				oldTrail = m_trail0.transform;
				newTrail = m_trail1.transform;
			}
			else
			{
				oldTrail = m_trail1.transform;
				newTrail = m_trail0.transform;
			}
	
			newTrail.gameObject.SetActive(false);
			newTrail.transform.parent			= this.transform;
			newTrail.transform.localPosition	= oldTrail.transform.localPosition;

			TrailRenderer trail = newTrail.GetComponent<TrailRenderer>();
			trail.Clear();
	
			oldTrail.parent		= null;
	
			StartCoroutine( SwapTrailsEnd() );
		}
	
		IEnumerator SwapTrailsEnd()
		{
			yield return new WaitForSeconds( .1f );
	
			newTrail.gameObject.SetActive(true);
			oldTrail.gameObject.SetActive(false);
		}

	/// <summary>
	/// Trails may be detached by CopyTrail, so both are destroyed explicitly instead of relying on
	/// the bomb's children.
	/// </summary>
	private void OnDestroy()
	{
		if( m_trail0 != null )
		{
			Destroy( m_trail0.gameObject );
		}

		if( m_trail1 != null )
		{
			Destroy( m_trail1.gameObject );
		}

		StopAllCoroutines();

		HM_Box_eye.RemoveTarget( transform );
		
		Achievement264.RemoveBomb( this, true );

		if( m_inWater )
		{
			Achievement257.RemoveBomb();
		}
	}

	/// <summary>
	/// Only transitions are reported to Achievement257, so repeated calls with the same flag count
	/// once; OnDestroy removes the bomb if it is still in water.
	/// </summary>
	public void SetInWater( bool flag )
	{
		if( flag && !m_inWater )
		{
			Achievement257.AddBomb();
		}
		else if( !flag && m_inWater )
		{
			Achievement257.RemoveBomb();
		}

		m_inWater = flag;
	}

	public void FromBlackhole()
	{
		m_fromBlackHole = true;
	}

	/// <summary>
	/// Sets the double-damage state and shows or hides its sprite and particles together.
	/// </summary>
	public void HitByAxe( bool flag )
	{
		m_hitByAxe = flag;

		m_hitByAxeSprite.SetActive( flag );
		m_hitByAxeParticles.SetActive( flag );
	}
}
