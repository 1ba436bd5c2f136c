/*
 * Places a blackhole that pulls nearby rigidbodies toward its center, damages ragdoll parts caught
 * in it, then flings them outward and destroys itself. The hovering weapon never activates; Attack
 * buys and Instantiates a clone that TurnOn activates, clamps into a fixed area and detaches from
 * the touch. Non-kinematic bodies entering its trigger are kept in m_bodies with gravity off and
 * drag raised; while active, UpdateSuck pulls them and UpdateDamage hurts them at intervals. When
 * m_acitveTime runs out TurnOff starts a 0.55 s countdown; near its end Update restores gravity,
 * pushes each body away and disables the collider, and at zero the clone is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_Blackhole : HM_BaseRangedWeapon
{
	[Space( 10 )]
	[SerializeField]
	private GameObject m_gravityCenter;

	[SerializeField]
	private float m_acitveTime = 1f;

	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private float m_throwImpulse = 15;

	[SerializeField]
	private float m_maxImpulse = 120;

	[SerializeField]
	private float m_maxDamageDelay = 0.5f;

	private float m_currDamageDelay;

	/// <summary>
	/// Fixed mass used in the pull formula for every body, regardless of its real mass.
	/// </summary>
	private const float ragdollPartMass = 1f;

	List<Rigidbody2D>	m_bodies = new List<Rigidbody2D>();
	/// <summary>
	/// gravityConstant * blackholeMass is 66.7, so the pull in UpdateSuck is 66.7 / dist².
	/// </summary>
	float				gravityConstant = .000667f;
	int					blackholeMass = 100000;

	float m_drag = 0.5f;

	bool				m_activated;
	bool m_isActive;

	float m_currActiveTime;

	/// <summary>
	/// Negative means no countdown; TurnOff sets it to 0.55.
	/// </summary>
	float m_destroyIn = -1f;

	/// <summary>
	/// Mesh displacement, kept between 0 and 0.007.
	/// </summary>
	float m_currDisplacement;

	BlackholeMesh m_mesh;

	protected override void Start()
	{
		base.Start();

		m_ragdoll = Game.instance.GetRagdoll();

		m_joint = GetComponent<TargetJoint2D>();

		m_mesh = transform.Find( "mesh" ).GetComponent<BlackholeMesh>();

		// A clone gets TurnOn before its Start runs, so m_activated is already true and its mesh
		// stays visible; only the hovering weapon hides it.
		if( !m_activated )
		{
			m_mesh.gameObject.SetActive( false );
		}

	}

	TargetJoint2D m_joint;

	protected override void Update()
	{
		base.Update();

		if( m_destroyIn > 0 )
		{
			m_destroyIn -= Time.deltaTime;

			// Release runs once, during the last 0.5 s of the 0.55 s countdown, guarded by
			// m_throwed.
			if( m_destroyIn < 0.5f && !m_throwed )
			{
				m_throwed = true;

				foreach( Rigidbody2D part in m_bodies )
				{
					if( part != null )
					{
						var rgdlPart = part.GetComponent<RagdollPart>();

						if( rgdlPart != null && !rgdlPart.IsBoxPartType() && !rgdlPart.isDead )
						{
							Achievement272.Complete();
							rgdlPart.GetRagdoll().SetInBlackhole( false );
							Achievement274.Reset();
						}

						part.drag = 0f;
						part.gravityScale = 1f;

						Vector3 direction = part.transform.position - new Vector3( m_gravityCenter.transform.position.x, m_gravityCenter.transform.position.y, 0f );

						// Outward impulse falls with distance: m_throwImpulse / distance, e.g.
						// with defaults 15 at distance 0.1 gives 150, capped to 120.
						Vector3 impuls = direction.normalized * m_throwImpulse / direction.magnitude;

						if( impuls.magnitude > m_maxImpulse )
						{
							impuls = impuls.normalized * m_maxImpulse;
						}

						// Bodies tagged baloon get negative gravity scale so they rise after
						// release.
						if( part.gameObject.tag == "baloon" )
						{
							part.gravityScale = -1f;
						}

						Fish fish = part.GetComponentInParent<Fish>();

						if( fish )
						{
							fish.isInBlackHole = false;
						}

						HM_Bomb bomb = part.GetComponent<HM_Bomb>();

						if( bomb )
						{
							Achievement273.RemoveBomb( bomb );

							bomb.FromBlackhole();
						}

						part.AddForce( impuls );
					}
				}
				// With the trigger off, no new bodies are captured before destruction.
				GetComponent<CircleCollider2D>().enabled = false;
			}

			if( m_destroyIn < 0 )
			{
				Destroy( gameObject );
			}
		}

		if( m_activated )
		{
			if( m_isActive )
			{
				// Displacement grows 0.1 per second while active, reaching the 0.007 cap after
				// 0.07 s, and shrinks at the same rate afterwards.
				m_currDisplacement += Time.deltaTime * 0.1f;

				if( m_currDisplacement > .007f )
				{
					m_currDisplacement = .007f;
				}

				m_currActiveTime -= Time.deltaTime;

				UpdateSuck();
				UpdateDamage();

				if( m_currActiveTime < 0 )
				{
					TurnOff();
				}

			}
			else
			{
				m_currDisplacement -= Time.deltaTime * 0.1f;

				if( m_currDisplacement < 0 )
				{
					m_currDisplacement = 0;
				}
			}

			m_mesh.SetDisplacement( m_currDisplacement );

		}
	}

	protected override void Attack()
	{
		// Activated clones ignore Attack, so only the hovering weapon spawns blackholes.
		if( !m_activated )
		{
			if( IsCanBeBought() )
			{

				Buy();

				SpawnBlackhole();
			}
		}
	}

	private void SpawnBlackhole()
	{
		// The clone copies this object's state, including m_activated being false, until TurnOn
		// runs on it.
		HM_Blackhole bh = Instantiate( gameObject, transform.position, transform.rotation ).GetComponent<HM_Blackhole>();

		bh.TurnOn();
	}

	private void TurnOn()
	{
		// Find mesh again because clone has wrong mesh
		m_mesh = transform.Find( "mesh" ).GetComponent<BlackholeMesh>();

		m_activated = true;

		m_isActive = true;

		m_animator.SetBool( "active", true );

		m_needUpdatePosAndAim = false;

		m_mesh.gameObject.SetActive( true );

		m_currActiveTime = m_acitveTime;

		GetComponent<CircleCollider2D>().enabled = true;
		Vector3 pos = transform.position;
		// Clamps the spawn point to x within ±8.831 and y at most 3, with a lower y bound too.
		if( pos.x > 8.831f )
		{
			pos.x = 8.831f;
		}
		else if( pos.x < -8.831f )
		{
			pos.x = -8.831f;
		}
		if( pos.y > 3 )
		{
			pos.y = 3;
		}
		else if( pos.y < -3.278f )
		{
			pos.y = -3.728f;
		}
		transform.position = pos;

		SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.BLACKHOLE_START, 0.7f, oneShot: false );

		// The start sound plays on the inherited source; _audioSource is then switched to the
		// child named audioSource, which TurnOff later stops and reuses.
		_audioSource = transform.Find( "audioSource" ).GetComponent<AudioSource>();

		_audioSource.Play();
	}

	private void TurnOff()
	{

		m_isActive = false;

		m_animator.SetBool( "active", false );

		m_currActiveTime = 0;

		m_destroyIn = 0.55f;

		_audioSource.Stop();

		SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.BLACKHOLE_END, 0.7f, oneShot: false );

	}

	private void OnTriggerEnter2D( Collider2D collision )
	{
		Rigidbody2D body = collision.GetComponent<Rigidbody2D>();

		// Every non-kinematic body is captured, but fish, bomb and ragdoll flags are set only
		// while active.
		if( body != null && !body.isKinematic )
		{
			AddBody( body );

			if( m_isActive )
			{
				Fish fish = collision.GetComponentInParent<Fish>();

				if( fish )
				{
					fish.isInBlackHole = true;
				}

				HM_Bomb bomb = collision.GetComponent<HM_Bomb>();

				if( bomb )
				{
					Achievement273.AddBomb( bomb );
				}

				var part = body.GetComponent<RagdollPart>();

				if( part )
				{
					part.GetRagdoll().SetInBlackhole( true );
				}
			}
		}
	}

	bool m_throwed;

	private void AddBody( Rigidbody2D body )
	{
		// A body that enters again is added again, so it is pulled and damaged once per entry.
		m_bodies.Add( body );

		body.drag = m_drag;

		body.gravityScale = 0;
	}

	private void OnTriggerExit2D( Collider2D collision )
	{
	}

	/// <summary>
	/// Pull is 66.7 / dist², capped at 10, doubled for balloons, scaled by deltaTime * 60 to match
	/// per-frame strength at 60 fps, and applied as an impulse divided by 20. E.g. at dist 2 the
	/// pull is 16.7, capped to 10, giving 0.5 per 60 fps frame. Destroyed bodies are dropped from
	/// the list.
	/// </summary>
	private void UpdateSuck()
	{
		int count = m_bodies.Count;

		if( count > 0 )
		{
			float multy = 2f;

			float deltaTime = Time.deltaTime * 60.0f;

			for( int i = 0; i < m_bodies.Count; i++ )
			{
				Rigidbody2D body = m_bodies[i];

				if( body == null )
				{
					m_bodies.Remove( body );

					continue;
				}

				float dist = ( m_gravityCenter.transform.position - body.transform.position ).magnitude;

				float gravity = gravityConstant * blackholeMass * ragdollPartMass / ( dist * dist );

				if( gravity > 10 )
				{
					gravity = 10f;
				}

				if( body.GetComponentInParent<HM_Balloon>() != null )
				{
					gravity *= multy;
				}

				Vector3 direction = ( m_gravityCenter.transform.position - body.transform.position ).normalized;

				Vector2 force = (Vector2)direction * gravity * deltaTime;

				body.AddForce( force / 20f, ForceMode2D.Impulse );

				// Ragdoll part
				if( body.GetComponentInParent<Fish>() == null )
				{
					// Non-fish bodies get spin torque until angular velocity reaches 720.
					if( body.angularVelocity < 720 )
					{
						body.AddTorque( 1f );
					}
				}
			}
		}
	}

	/// <summary>
	/// Calls DealDamageToAllParts each time more than m_maxDamageDelay (0.5 s by default) has
	/// accumulated.
	/// </summary>
	private void UpdateDamage()
	{
		m_currDamageDelay += Time.deltaTime;

		if( m_currDamageDelay > m_maxDamageDelay )
		{
			m_currDamageDelay = 0f;

			DealDamageToAllParts();
		}
	}

	private void DealDamageToAllParts()
	{
		float totalDamage = 0;

		int count = m_bodies.Count;

		if( count > 0 )
		{
			for( int i = 0; i < m_bodies.Count; i++ )
			{
				Rigidbody2D body = m_bodies[i];

				if( body == null )
				{
					m_bodies.Remove( body );

					continue;
				}

				RagdollPart rp = body.GetComponent<RagdollPart>();

				if( rp && !rp.isDead )
				{
					totalDamage += rp.GetRagdoll().DealDamage( rp.GetPartType(), m_damage, 27, new Vector2( 0, 0 ), false, gameObject, 0 );

					// Integer division: only indices 0 to 2 spawn blood.
					if( i / 3 == 0 )
					{
						Vector3 bloodDir = new Vector3();

						bloodDir = LightingSegment.SetAngle( bloodDir, Random.Range( 0, 360 ) );

						Game.instance.decalManager.SpawnAllBlood( rp, rp.transform.position, bloodDir, 1.3f, true, true );
					}
				}
			}
		}

		// Once the game's ragdoll is dead, outside game mode 3, the animated object moves to the
		// fatality layer.
		if( m_ragdoll != null && m_ragdoll.isDead() && GameMode.GetGameMode() != 3 )
		{
			Functions.ChangeLayer( m_animator.gameObject, "fatality" );
		}
	}
}
