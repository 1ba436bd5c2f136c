/*
 * Drives a touch-aimed ranged weapon that hovers near the touch point and turns toward the nearest
 * target each frame. Update refreshes the ragdoll and calls UpdateAimAndPosition. That call picks
 * the closest ragdoll part or aimable weapon and eases the weapon's rotation toward it. Update
 * then calls Attack when a second touch is down (any touch for the blackhole type) and the delay
 * counted in HM_BaseWeapon has passed. StopAttack runs once after an attack when touches drop to
 * one or fewer. Subclasses override Attack and use m_aim, m_target and GetThrowForce to launch
 * copies, clearing m_needUpdatePosAndAim on them so they stop following the finger.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_BaseRangedWeapon : HM_BaseWeapon
{
	[Space( 10 )]
	[SerializeField]
	protected float m_damageImpulse;

	[Space( 10 )]
	[SerializeField]
	protected List<HM_WeaponType> m_aimTypes = new List<HM_WeaponType>();

	[SerializeField]
	protected float m_throwForce = 30f;

	[SerializeField]
	protected float m_attackRange = 4f;


	private float		m_targetAngle;
	protected float		m_flightTime;
	Vector3				m_prevMousePos = Vector3.zero;
	protected Ragdoll	m_ragdoll;

	/// <summary>
	/// Set only when the closest target is a RagdollPart, so it keeps the previous part while a
	/// weapon is the aim point; Update never fires while it is null.
	/// </summary>
	protected RagdollPart m_target;

	/// <summary>
	/// Vector from the touch point (or from the weapon, in UpdateAim) to the target; GetThrowForce
	/// uses its direction and its x length.
	/// </summary>
	protected Vector3		m_aim = new Vector3( 1f, 0f );

	protected bool			m_needUpdatePosAndAim = true;
	protected bool			m_needUpdateOnlyAim;

	protected bool			m_inFlight;
	protected Rigidbody2D	m_body;

	Vector3					m_targetAim = default( Vector3 );

	protected bool m_inAttack;

	protected Transform m_shotPos;
	/// <summary>
	/// Distance along the weapon's own right axis added to the touch point, so the weapon sits
	/// beside the finger instead of under it.
	/// </summary>
	public const float MOBILE_OFFSET = 2f;

	protected float m_zPos;

	protected override void Update()
	{
		base.Update();

		m_ragdoll = Game.instance.GetRagdoll();

		if( m_ragdoll )
		{
			UpdateAimAndPosition();
		}

		var inAttack = false;

		// Two or more simultaneous touches count as firing.
		inAttack = Input.touchCount > 1;

		if( m_type == HM_WeaponType.BLACKHOLE )
		{
			if( Input.touchCount > 0 )
			{
				inAttack = true;
			}
		}

		// m_currAttackDelay grows in the base Update, so attacks are at least m_attackDelay apart;
		// a zero m_timeSpeed blocks firing without resetting the delay.
		if( m_target && m_currAttackDelay > m_attackDelay && inAttack && Game.state == "play" && isCanAttack() )
		{
			if( Game.instance.m_timeSpeed != 0 )
			{
				m_currAttackDelay = 0f;

				Attack();
			}
		}

		var canStop = false;

		canStop = Input.touchCount <= 1;

		// m_inAttack is cleared first, so StopAttack runs once per attack when the extra touch
		// lifts.
		if( m_inAttack && canStop )
		{
			m_inAttack = false;

			StopAttack();
		}
	}

	protected virtual void Attack()
	{
		if( !isCanAttack() )
		{
			return;
		}

		m_inAttack = true;

		if( m_damageImpulse > 0 )
		{
			Vector2 dif = new Vector2( m_target.GetPosition().x - transform.position.x, m_target.GetPosition().y - transform.position.y );

			dif.Normalize();

			m_target.SetImpuls( dif * m_damageImpulse );
		}
	}

	protected virtual void StopAttack()
	{
	}

	protected Vector3 m_prevTouchPos = default( Vector3 );

	protected void UpdateAimAndPosition()
	{
		if( m_needUpdatePosAndAim )
		{
			// With no touch the last touch position is reused, so the weapon keeps aiming from
			// where the finger left.
			Vector3 mousePos = m_prevTouchPos;

			if( Input.touchCount > 0 )
			{
				mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint( Input.GetTouch( 0 ).position );
			}

			mousePos.z = 0;

			m_prevTouchPos = mousePos;

			GameObject aimObj = GetClosestTarget();

			Vector3 pointPos = Vector3.zero;

			if( aimObj.GetComponent<RagdollPart>() != null )
			{
				m_target = aimObj.GetComponent<RagdollPart>();

				pointPos = aimObj.transform.position;
			}
			else
			{
				pointPos = aimObj.GetComponent<HM_BaseWeapon>().GetPosition();
			}

			m_aim = pointPos - mousePos;


			float angle = HandyFunctions.AngleBetweenVector( transform.right, m_aim );

			// Rotation moves by angle * deltaTime * 10 each frame; e.g. a 90 difference at
			// deltaTime 1/60 turns by 15 this frame, giving a smooth turn instead of a snap.
			transform.eulerAngles = new Vector3( 0, 0, transform.eulerAngles.z + angle * Time.deltaTime * 10f );

			Vector3 offset = new Vector3();

			// The blackhole gets no offset and sits directly under the finger.
			if( m_type == HM_WeaponType.BLACKHOLE )
			{
			}
			else
			{
				offset = transform.TransformVector( new Vector3( MOBILE_OFFSET, 0f, 0f ) );
			}

			// Position stays put while time is stopped.
			if( Time.timeScale > 0 )
			{
				mousePos += offset;

				mousePos.z = m_zPos;

				transform.position = mousePos;
			}
		}
	}

	/// <summary>
	/// Starts from the ragdoll part nearest the weapon and replaces it with any aim-type weapon
	/// strictly closer to the weapon; a weapon at equal distance does not win.
	/// </summary>
	protected GameObject GetClosestTarget()
	{
		// Get closest ragdoll part
		GameObject target = m_ragdoll.GetClosestPart( transform.position ).gameObject;

		Vector3 ragdollPartPos = target.transform.position;

		List<GameObject> weapons = HM_WeaponCreater.instance.GetHMWeapons( m_aimTypes.ToArray() );

		for( int i = 0; i < weapons.Count; i++ )
		{
			// Get weapon part close to mouse
			HM_BaseWeapon weapon = weapons[i].GetComponent<HM_BaseWeapon>();

			if( Vector3.Distance( transform.position, ragdollPartPos ) > Vector3.Distance( transform.position, weapon.GetPosition() ) )
			{
				target = weapons[i];

				ragdollPartPos = weapon.GetPosition();
			}
		}

		return target;
	}

	/// <summary>
	/// Aims from the weapon's own position rather than the touch. selectClosestPart replaces the
	/// given part with the ragdoll's nearest part; instantAim sets an absolute angle measured from
	/// world right, otherwise rotation eases as in UpdateAimAndPosition.
	/// </summary>
	public void UpdateAim( RagdollPart part, bool instantAim = false, bool selectClosestPart = false )
	{
		m_target = part;

		if( selectClosestPart )
		{
			m_target = Game.instance.GetRagdoll().GetClosestPart( transform.position );
		}

		m_aim = m_target.GetPosition() - transform.position;

		if( !instantAim )
		{
			float angle = HandyFunctions.AngleBetweenVector( transform.right, m_aim );

			transform.eulerAngles = new Vector3( 0, 0, transform.eulerAngles.z + angle * Time.deltaTime * 10f );
		}
		else
		{
			float angle = HandyFunctions.AngleBetweenVector( new Vector3( 1f, 0, 0 ), m_aim );

			transform.eulerAngles = new Vector3( 0, 0, angle );
		}
	}

	/// <summary>
	/// Launch velocity of length m_throwForce along m_aim plus the vertical speed gravity * t / 2
	/// that cancels the drop at flight time t. E.g. aim (6,0), force 30 and gravity (0,-9.81):
	/// velocity (30,0), t = 6/30 = 0.2, result (30, 0.981). Also stores t in m_flightTime.
	/// </summary>
	protected Vector2 GetThrowForce()
	{
		Vector2 throwForce = m_aim.normalized * m_throwForce;

		m_flightTime = m_aim.x / throwForce.x;

		Vector2 gravPower = Physics2D.gravity * m_flightTime / 2f;

		gravPower.y *= -1f;

		throwForce += gravPower;

		return throwForce;
	}

	public bool needUpdatePosAndAim
	{
		get
		{
			return m_needUpdatePosAndAim;
		}

		set
		{
			m_needUpdatePosAndAim = value;
		}
	}

	public bool needUpdateOnlyAim
	{
		get
		{
			return m_needUpdateOnlyAim;
		}

		set
		{
			m_needUpdateOnlyAim = value;
		}
	}
}
