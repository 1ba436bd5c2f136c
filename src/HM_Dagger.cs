/*
 * Makes a throwable dagger. Attack leaves the held dagger in place and launches a new copy through
 * RealAttack, which makes its body dynamic, sets its velocity, spins it and turns on its trails.
 * While in flight, triggers pop balloons, stick the dagger into walls after a short delay, or, on
 * the first live Player ragdoll part hit, deal damage and attach the dagger to that part, after
 * which Update keeps its physics switched off. The distance flown before the first hit feeds an
 * achievement.
 */
using UnityEngine;
using System.Collections;

public class HM_Dagger : HM_BaseRangedWeapon
{
	[SerializeField]
	private TrailRenderer m_trail0;
	[SerializeField]
	private TrailRenderer m_trail1;
	private bool m_damaged = false;
	private bool m_updateAngle = true;
	private bool m_removePhysics = false;
	private float m_rotationSpeed;
	private bool m_inited;
	private Vector2 m_prevPos;
	private bool m_sticked;
	private Transform m_oldTrail;
	private Transform m_newTrail;
	private bool m_canStuckInWall = false;

	#region MONO_BEHAVIOUR

	protected override void Start ()
	{
		Init ();
	}

	/// <summary>
	/// Attack calls Init on a freshly created dagger before Unity runs its Start; the flag keeps
	/// base.Start from running twice.
	/// </summary>
	private void Init ()
	{
		if(m_inited)
		{
			return;
		}
		m_inited = true;

		base.Start ();

        m_body = GetComponent<Rigidbody2D> ();
		SetTrailsOn (false);
	}

	/// <summary>
	/// Wall sticking is switched on only after this delay from launch.
	/// </summary>
	private IEnumerator CanStuckInWall (float offset)
	{
		yield return new WaitForSeconds (offset);

		m_canStuckInWall = true;
	}

	#endregion

	#region HM_BAESE_WEAPON

	protected override void Attack()
	{
		if (IsCanBeBought ())
		{
			if (!isCanAttack()) return;

			if (!m_inFlight)
			{
				if (GameSave.GetArmoryTutorialProgress () == 3)
				{
					GameObject.Find ("Canvas").GetComponent <GUIManager> ().SetArmoryTutorialStage (-1);
					GameSave.SetArmoryTutorialProgress (4);
				}
				
				Buy();
				// The new dagger copies this one's pose and name, is initialised, aimed at
				// m_target and launched.
				GameObject dagger = HM_WeaponCreater.instance.CreateWeapon(HM_WeaponType.DAGGER, true);
				dagger.transform.position = transform.position;
				dagger.transform.rotation = transform.rotation;
				dagger.name = gameObject.name;
				dagger.GetComponent<HM_Dagger>().Init();
				dagger.GetComponent<HM_Dagger> ().UpdateAim (m_target, true, false);
				dagger.GetComponent<HM_Dagger> ().RealAttack ();
				WeaponSound.PlayHMDaggerThrow (_audioSource, 1);
			}
		}
	}

	#endregion

	/// <summary>
	/// Alternates two trails: the new one is reparented at the old one's local position, cleared
	/// and hidden, and the old one is detached into the world; SwapTrailsEnd swaps their visibility
	/// 0.05 s later.
	/// </summary>
	public void SwitchTail ()
	{
		if(!m_removePhysics)
		{
			if (m_trail0.transform.parent == transform)
			{
				m_oldTrail = m_trail0.transform;
				m_newTrail = m_trail1.transform;
			}
			else
			{
				m_oldTrail = m_trail1.transform;
				m_newTrail = m_trail0.transform;
			}
			
			m_newTrail.gameObject.SetActive (false);
			
			m_newTrail.transform.parent = transform;
			m_newTrail.transform.localPosition = m_oldTrail.transform.localPosition;
			TrailRenderer trail = m_newTrail.GetComponent <TrailRenderer> ();
			trail.Clear ();
			
			m_oldTrail.parent = null;
			
			StartCoroutine (SwapTrailsEnd ());
		}
		else
		{
			// After a hit, the trails are destroyed and m_removePhysics is set, so this branch
			// leaves them alone.
			SetTrailsOn (false);
		}
	}

	private IEnumerator SwapTrailsEnd ()
	{
		yield return new WaitForSeconds (0.05f);

		m_newTrail.gameObject.SetActive (true);
		m_oldTrail.gameObject.SetActive (false);
	}

	public void RealAttack ()
	{
		if (!m_inFlight)
		{
			m_needUpdatePosAndAim = false;
			m_inFlight = true;
			m_body.bodyType = RigidbodyType2D.Dynamic;

			StartCoroutine (CanStuckInWall (0.05f));

			m_body.velocity = GetThrowForce();

			// Two full turns over m_flightTime, signed by aim direction; a 0.5 s flight gives 1440
			// degrees per second, negative when aiming left.
			m_rotationSpeed = (360f / m_flightTime) * 2 * Mathf.Sign (m_aim.x);
			SetTrailsOn (true);

			BaseWeapon.SetLayerRecursively(this.gameObject, "weapon");

			m_prevPos = transform.position;
			Achievement231.SetDagger (this);
		}
	}

	protected override void Update ()
	{
		base.Update ();

		if (m_inFlight)
		{
			if (m_updateAngle)
			{
				transform.eulerAngles = new Vector3 (0, 0, transform.eulerAngles.z + m_rotationSpeed * Time.deltaTime);
			}
		}

		// Applied again every frame after a hit, while the dagger stays parented to the struck
		// part.
		if (m_removePhysics)
		{
			m_body.simulated = false;
			GetComponent <BoxCollider2D> ().enabled = false;

		}
	}

	public void FixedUpdate ()
	{
		if (m_inFlight)
		{
			if (!m_damaged)
			{
				// Sums the distance from one physics step to the next, from launch until the first
				// hit.
				float dist = Vector2.Distance (transform.position, m_prevPos);
				Achievement231.Progress (this, dist);
				m_prevPos = transform.position;
			}
		}
	}


	public void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.tag == "dagger")
		{
			return;
		}

		if (col.gameObject.tag == "baloon")
		{
			col.gameObject.transform.parent.parent.GetComponent <HM_Balloon> ().Pop ();
			return;
		}

		// This branch doesn't return, so the same contact still reaches the damage check below.
		if (!m_sticked && m_canStuckInWall && col.gameObject.tag == "walls")
		{
			SetStuckAngle (col as BoxCollider2D);
		
			transform.Find ("img").gameObject.SetActive (false);
			transform.Find ("stick").gameObject.SetActive (true);
			GetComponent <Rigidbody2D> ().simulated = false;
			GetComponent <BoxCollider2D> ().enabled = false;
			m_sticked = true;
			SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.HM_DAGGER_WALL, 0.4f, true, true);
			Achievement233.Progress ();
			StopUpdateAngle ();
		}

		if (!m_damaged)
		{
			RagdollPart rPart = col.gameObject.GetComponent <RagdollPart> ();
	
			// Only the first hit on a live, Player-tagged ragdoll part deals damage.
			if (col.gameObject.tag == "Player" && rPart != null && !rPart.isDead)
			{
				m_damaged = true;
		
				transform.parent = col.gameObject.transform;
				m_body.constraints = RigidbodyConstraints2D.FreezeRotation;
				m_removePhysics = true;

				Vector3 tmpRot = transform.TransformVector (new Vector3 (1f, 0f));
				GameObject.Find ("DecalManager").GetComponent <DecalManager> ().SpawnAllBlood (rPart, transform.position, tmpRot, 0.5f, true, true);
				rPart.GetRagdoll ().DealDamage (rPart.GetPartType (), m_damage, (int)(DamageSource.HM_DISPLAY), new Vector2 (), false, null, 0);

				// Pushes the part away from the dagger with a magnitude of 2.
				rPart.SetImpuls ((Vector2)((rPart.GetPosition () - transform.position).normalized * 2));

				transform.Find ("img").GetComponent <SpriteRenderer> ().sortingLayerName = "Weapons1Back";

				if (!rPart.IsBoxPartType ())
				{
					Achievement230.Progress ();
				}

				SetTrailsOn (false);
				StopUpdateAngle ();

				Destroy (m_trail0);
				Destroy (m_trail1);
				m_trail0 = null;
				m_trail1 = null;


				SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.HM_DAGGER_HIT, 0.7f, true, true);
			}
		}
	}

	private void SetStuckAngle (BoxCollider2D collider)
	{
		// Colliders wider than 9 turn the dagger up or down, depending on whether their centre is
		// above y 4; others turn it right or left, depending on whether their centre is beyond x
		// 8. For example, width 20 centred at y 5 gives up.
		if (collider.size.x > 9)
		{
		if (collider.bounds.center.y > 4)
			{
				transform.right = Vector3.up;
			}
			else
			{
				transform.right = Vector3.down;
			}
		}
		else
		{
			if (collider.bounds.center.x > 8)
			{
				transform.right = Vector3.right;
			}
			else
			{
				transform.right = Vector3.left;
			}
		}
	}

	public void FailedCollision ()
	{
	}

	/// <summary>
	/// Also called from HM_DaggerBackCollider on any collision that isn't with another dagger.
	/// </summary>
	public void StopUpdateAngle ()
	{
		m_updateAngle = false;
		SetTrailsOn (false);
	}

	private void SetTrailsOn(bool flag)
	{
		if (m_trail0 != null)
		{
			m_trail0.gameObject.SetActive(flag);
		}
		
		if (m_trail1 != null)
		{
			m_trail1.gameObject.SetActive(flag);
		}
		
	}

	private void OnDestroy ()
	{
		// Stops pending SwapTrailsEnd and CanStuckInWall waits.
		StopAllCoroutines ();
	}
}
