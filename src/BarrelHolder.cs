/*
 * Mounts a barrel rocket on a weapon base that can face one of four directions, and shows its ammo
 * on a circular progress indicator. Init runs once, from Start or earlier from outside. It finds
 * the child objects, then turns to the direction stored in m_rotationSpeed, which this class uses
 * as a 0 to 3 direction index, not a turn rate. Mode changes and placement are passed on to the
 * Barrel child. Boom applies an area explosion, a decal and a sound, and outside hand mode it
 * spends ammo through Attack.
 */
using UnityEngine;

public class BarrelHolder : BaseWeapon
{
	public const int DIRECTION_RIGHT = 0;

	public const int DIRECTION_UP = 1;

	public const int DIRECTION_LEFT = 2;

	public const int DIRECTION_DOWN = 3;

	/// <summary>
	/// Current facing, 0 to 3 (right, up, left, down). ChangeDirrection advances it one step and
	/// wraps from 3 back to 0.
	/// </summary>
	public int m_direction;

	/// <summary>
	/// Copy of the rocket's direction vector, refreshed on every turn.
	/// </summary>
	public Vector2 m_directionVector = Vector2.right;

	private Barrel m_rocket;

	private CircleProgressor m_progressor;

	[Space(10f)]
	public float m_distributedImpulse;

	private bool m_inited;

	protected override void Start()
	{
		Init();
	}

	public void Init()
	{
		// The guard lets outside code call Init before Start without the setup or the turns
		// running twice.
		if (!m_inited)
		{
			m_inited = true;
			base.Start();
			m_progressor = base.transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation")
				.Find("circle_progressor")
				.gameObject.GetComponent<CircleProgressor>();
			// m_progressor must be found first, because ResetProgressorLayer dereferences it.
			ResetProgressorLayer();
			m_rocket = base.transform.Find("barrel").GetComponent<Barrel>();
			// The if blocks run in order, and each ChangeDirrection call rewrites m_rotationSpeed.
			// With a stored 2, the first block is skipped, the second turns 0→1→2 and sets
			// m_rotationSpeed to 2, and the third block's check of 3 fails. This assumes
			// m_direction starts at 0.
			if (m_rotationSpeed == 1f)
			{
				ChangeDirrection();
			}
			if (m_rotationSpeed == 2f)
			{
				ChangeDirrection();
				ChangeDirrection();
			}
			if (m_rotationSpeed == 3f)
			{
				ChangeDirrection();
				ChangeDirrection();
				ChangeDirrection();
			}
		}
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		// Level 2 raises the multiplier, so Reset makes m_maxAmmo 1.5 times the base. For example,
		// a base of 3 becomes (int)4.5 = 4.
		switch (m_lvl)
		{
		case 1:
			break;
		case 2:
			m_maxAmmoMultipler = 1.5f;
			break;
		}
		m_grid.SetZonesVisible(visible: true, force: false);
	}

	public override void BuildingMode()
	{
		// Shows a full ring before base.BuildingMode refills ammo through ChangeState(7) and
		// Reset.
		if ((bool)m_progressor)
		{
			m_progressor.SetVals(m_maxAmmo, m_maxAmmo);
		}
		base.BuildingMode();
		m_rocket.BuildMode();
	}

	public override void PlayMode()
	{
		base.PlayMode();
		m_rocket.PlayMode();
	}

	public override void Place()
	{
		base.Place();
		m_rocket.SetStartPosition();
	}

	public void ChangeDirrection()
	{
		// The rocket's counter keeps rising and is never wrapped. Angles come from counter×90, so
		// 5 gives 450°, which looks the same as 90°.
		m_rocket.direction++;
		switch (m_direction)
		{
		case 0:
			m_direction = 1;
			m_rocket.directionVector = Vector2.up;
			m_rotationSpeed = 1f;
			break;
		case 1:
			m_direction = 2;
			m_rocket.directionVector = Vector2.left;
			m_rotationSpeed = 2f;
			break;
		case 2:
			m_direction = 3;
			m_rocket.directionVector = Vector2.down;
			m_rotationSpeed = 3f;
			break;
		case 3:
			m_direction = 0;
			m_rocket.directionVector = Vector2.right;
			m_rotationSpeed = 0f;
			break;
		}
		m_directionVector = m_rocket.directionVector;
		// The base and the barrel are both rotated from the rocket's counter, not from
		// m_direction.
		base.transform.Find("base").localEulerAngles = new Vector3(0f, 0f, m_rocket.direction * 90);
		Transform transform = base.transform.Find("barrel");
		transform.localEulerAngles = new Vector3(0f, 0f, m_rocket.direction * 90);
		// Keeps the outline object matching the barrel's new angle.
		m_objForOutline.transform.eulerAngles = transform.localEulerAngles;
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		base.Attack(_part, distance);
		// base.Attack runs Shot, which may spend the last round. The rocket is then told it has no
		// ammo, and the ring shows the remaining fraction.
		if (m_ammo <= 0)
		{
			m_rocket.ammoEmpty = true;
		}
		if ((bool)m_progressor)
		{
			m_progressor.SetVals(m_ammo, m_maxAmmo);
		}
	}

	public void Boom(RagdollPart _part, float distance)
	{
		// Hand mode takes damage from the HM_Barrel component and passes the fixed weapon type 18.
		// It centres the blast one unit along the barrel's local x with radius 3 and does not call
		// Attack.
		if (GameMode.IsHandMode())
		{
			float damage = GetComponent<HM_Barrel>().m_damage;
			Functions.ExplotionDamageAndImpulse(m_ragdoll, base.transform.Find("barrel").TransformPoint(new Vector3(1f, 0f, 0f)), 3f, m_impulse, damage, 18, base.gameObject);
			GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnExplotionDecal(base.transform.Find("barrel").position, 1f);
		}
		else
		{
			// In normal play the blast is centred one unit along the rocket's local x. Attack then
			// spends ammo and moves the state machine to the shot animation.
			Functions.ExplotionDamageAndImpulse(m_ragdoll, m_rocket.transform.TransformPoint(new Vector3(1f, 0f, 0f)), 3f, m_impulse, m_damage, m_gridElement.GetWeaponType(), null);
			GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnExplotionDecal(m_rocket.transform.position, 1f);
			Attack(_part, distance);
		}
		SoundManager.PlayBarrelExplosion(1f);
	}

	public void PlayStartRocket()
	{
		SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BARREL_ROCKET_FLY, 1f, true, true);
	}

	private void SetImpulse(RagdollPart _part)
	{
		// If m_ragdollParts is empty this default survives, and the blood sprays along the
		// holder's transformed local x.
		Vector3 vector = new Vector3(1f, 0f, 0f);
		for (int i = 0; i < m_ragdollParts.Count; i++)
		{
			// Pushes each part away from the rocket's front point with m_distributedImpulse. The
			// direction of the last part in the list decides the blood spray.
			Vector2 vector2 = new Vector2(m_ragdollParts[i].GetPosition().x - m_rocket.transform.TransformPoint(new Vector3(1f, 0f, 0f)).x, m_ragdollParts[i].GetPosition().y - m_rocket.transform.TransformPoint(new Vector3(1f, 0f, 0f)).y);
			vector2.Normalize();
			m_ragdollParts[i].SetImpuls(vector2 * m_distributedImpulse);
			vector = vector2;
		}
		vector = base.transform.TransformVector(vector);
		GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(_part, _part.transform.position, vector, 1f, true, true);
	}

	public override void SetProgressorLayer(string _layerName)
	{
		base.SetProgressorLayer(_layerName);
		base.transform.Find("base").Find("rocket_base_holder").Find("rocket_base_animation")
			.Find("circle_progressor")
			.gameObject.GetComponent<CircleProgressor>()
			.SetLayer(_layerName, m_progressorOrderInLayer);
	}

	public override void ResetProgressorLayer()
	{
		base.ResetProgressorLayer();
		// While the weapon is held by the mouse, the layer set by SetProgressorLayer is kept.
		if (!m_isInMouse)
		{
			m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
		}
	}
}
