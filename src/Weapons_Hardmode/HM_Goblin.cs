/*
 * A goblin cannon. Attack checks price and readiness, pays, and only sets the animator's "attack"
 * trigger. CreateGoblin fires the shot: it spawns the goblin prefab 0.5 local units along the
 * barrel and links it to this cannon. It then mirrors and tilts the goblin to the barrel's side,
 * pushes it along the barrel and plays the cannon sound.
 */
using UnityEngine;

public class HM_Goblin : HM_BaseRangedWeapon
{
	[SerializeField]
	[Space( 10 )]
	private GameObject m_goblinPref;

	private Animator m_animator;

	protected override void Start()
	{
		base.Start();
		m_animator = GetComponentInChildren<Animator>();
	}

	protected override void Attack()
	{
		if( IsCanBeBought() )
		{
			if( !isCanAttack() )
			{
				return;
			}

			Buy();

			// the shot itself comes from the animation (GoblinCannonAnim.CreateGoblin)
			m_animator.SetTrigger( "attack" );
		}
	}

	public void CreateGoblin()
	{
		Goblin goblin = Instantiate( m_goblinPref ).GetComponent<Goblin>();
		goblin.SetHMCannon( this );

		goblin.transform.position = transform.TransformPoint( new Vector3( 0.5f, 0f, 0f ) );

		Vector3 localScale = Vector3.one;
		localScale.x = transform.right.x > 0f ? 1 : -1;
		goblin.transform.localScale = localScale;

		Vector3 angle = transform.eulerAngles;
		// Tilt example: facing right, a barrel at z 30 gives 30 - 60 = -30; facing left, z 150
		// gives 150 + 180 + 60 = 390.
		if( localScale.x > 0 )
		{
			angle.z -= 60f;
			angle.z *= localScale.x;
		}
		else
		{
			angle.z += 180f;
			angle.z += 60f;
		}
		goblin.transform.eulerAngles = angle;

		goblin.SetForce( transform.right * 200f * 1.66f );

		SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.GOBLIN_CANNON, 1f, true, true );
	}
}
