/*
 * Drives a fish that swims inside a water pool and bites ragdoll parts. In FixedUpdate it steers
 * its Rigidbody2D toward a random target point in pool-local space, and every half second it may
 * retarget onto a random ragdoll part listed by the pool. When its trigger touches a "Player"
 * collider other than "body2", it switches off its own physics, parents itself to that part, and
 * Update then bites once per attack delay until ammo runs out and the fish is marked dead. Update
 * also runs timed freeze and burn effects, hops while touching "walls", and tracks distances for
 * achievements. Update and FixedUpdate do nothing until Init has run, either from Start or from
 * InitForHandMode.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fish : CachedTransform
{
	/// <summary>
	/// Bites left. Each bite decrements it, and reaching zero while attached kills the fish.
	/// PlayMode refills it from m_ammoMax.
	/// </summary>
	[SerializeField]
	private int m_ammo;
	[SerializeField]
	private int m_ammoMax;
	private Rigidbody2D m_rigidbody;
	private PolygonCollider2D m_box2;
	private GameObject m_waterPool;
	private float m_angle;
	private float m_targetAngle;
	private bool m_attacking;
	private bool m_attack;
	/// <summary>
	/// Taken from the pool in Init. Attack picks a random entry from it as the chase target.
	/// </summary>
	private List<GameObject> m_arrPartOnWater;
	private Animator m_fishAnimator;
	private int m_index;
	private bool m_dead;
	private float m_currentAttackOffset;
	public bool m_inWater;
	/// <summary>
	/// Number of current contacts with "walls"-tagged colliders, counted up on collision enter and
	/// down on exit. While it is above zero and the fish is not frozen, Update makes the fish hop.
	/// </summary>
	public int m_onFloor;
	private float m_currOnFloorTime;
	private bool m_inited;
	private bool m_handFish;
	/// <summary>
	/// Number of balloons currently holding the fish. The rope constraint applies while it is above
	/// zero.
	/// </summary>
	private int m_onBaloon;
	private Transform m_baloonRopePos;
	private bool m_isInBlackHole;
	private SpriteRenderer m_iceSprite;
	private ParticleSystem m_iceSparks;
	private float m_currFreezTime;
	private const float m_maxFreezTime = 5f;
	public bool m_inFreez;
	private ParticleSystem m_fire1;
	private ParticleSystem m_fire2;
	private bool m_onFire;
	private float m_currFireTime;
	private const float m_maxFireTime = 3f;
	private float m_notInWaterDistance;
	private bool m_onSaw;
	private float m_onSawDistance;
	private const float MOBILE_POS_UPDATE_TIMEOUT = 0.02f;
	private GameObject m_ragdollPart;
	private float m_currentAttakingDaley;
	private bool m_canAttack;
	private float m_fishAttackDelay;
	private int m_offset;
	private bool m_achFreez;
	/// <summary>
	/// Cruise speed is m_speed * m_speedMult. That gives 2 * 0.5 = 1 while idling and 2 * 1 = 2
	/// while chasing, because Attack sets the target multiplier to 1.
	/// </summary>
	private float m_speed = 2f;
	private float m_speedMult = 0.5f;
	private float m_speedMultTarget = 0.5f;
	/// <summary>
	/// Maximum rotation of the velocity, in degrees, per FixedUpdate step.
	/// </summary>
	private float m_angleSpeed = 4f;
	private Vector2 m_poolTopLeftPoint = new Vector2();
	private Vector2 m_poolSize = new Vector2();
	private Vector3 m_targetPoint = new Vector3();
	private float m_offsetWater = 0.9f;
	private float m_offsetIdleWater = 0.3f;
	private Vector2 m_direction = new Vector2();
	private bool m_isTurning = true;
	private int m_angleDirection = 1;
	private float m_attackDelay = 0.5f;
	private List<SpriteRenderer> m_arrSprites = new List<SpriteRenderer>();
	private float m_attackOffset = 0.1f;
	private float m_onBaloonDelay = 2f;
	private Vector3 m_prevNotInWaterPos = new Vector3();
	private bool m_canUpdateNotInWaterMove = true;
	private Vector3 m_prevOnSawPos = new Vector3();
	private float _posUpdateTimeout = 1f;
	private Vector3 m_tempFishPos = new Vector3();
	private float m_attakingDaley = 0.5f;
	private List<int> m_startSortingOrder = new List<int>();
	private int m_offsetStepInOrder = 1;

	public delegate void OnAnimChanged(string name, bool val);

	public event OnAnimChanged OnAnimChangedEvent;

	/// <summary>
	/// Collects the sprite renderers before anything else runs, so SetRenderOffset and
	/// ResetSortingOrder have the list.
	/// </summary>
	private void Awake()
	{
		CraeteSpritesArray(gameObject);
	}

	private void Start()
	{
		// The fire and ice references must be found before StopBurn and Unfreez, because both of
		// those touch them.
		m_fire1 = transform.Find("fire").GetComponent<ParticleSystem>();
		m_fire2 = transform.Find("fire_2").GetComponent<ParticleSystem>();
		StopBurn();
		m_iceSprite = transform.Find("ice").GetComponent<SpriteRenderer>();
		m_iceSparks = transform.Find("ice/ice_sparks").GetComponent<ParticleSystem>();
		Unfreez();
		// Outside game mode 5, the parent is treated as the pool. Physics stays off until
		// PlayMode.
		if (GameMode.GetGameMode() != 5)
		{
			m_waterPool = transform.parent.gameObject;
			m_poolSize.Set((float)(m_waterPool.GetComponent<GridElement>().sizeX / 20), (float)(m_waterPool.GetComponent<GridElement>().sizeY / 20));
			Init();
			NewStartPos();
			m_box2.enabled = false;
			m_rigidbody.simulated = false;
		}
		m_prevNotInWaterPos = transform.position;
	}

	/// <summary>
	/// Picks a random start position inset 0.3 from every edge, with y below zero because the pool
	/// extends downward from its origin. For a 4x3 pool, x falls in [0.3, 3.7] and y in [-2.7,
	/// -0.3].
	/// </summary>
	private void NewStartPos()
	{
		transform.localPosition = new Vector3(Random.Range(m_offsetIdleWater, m_poolSize.x - m_offsetIdleWater), Random.Range(-m_poolSize.y + m_offsetIdleWater, -m_offsetIdleWater), 0f);
	}

	/// <summary>
	/// Hand-mode setup uses a fixed 20x20 pool and registers with it. It also disables the
	/// component, so Update and FixedUpdate stay idle until PlayMode enables it again.
	/// </summary>
	public void InitForHandMode(GameObject waterPool)
	{
		m_waterPool = waterPool;
		m_poolSize.Set(20f, 20f);
		m_waterPool.GetComponent<WaterPool>().AddFish(gameObject);
		m_handFish = true;
		Init();
		// The int overload of Random.Range excludes its maximum, so the hop timer is 2 or 3
		// seconds.
		m_currOnFloorTime = Random.Range(2, 4);
		enabled = false;
	}

	private void Init()
	{
		m_inited = true;
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_box2 = GetComponent<PolygonCollider2D>();
		m_rigidbody.bodyType = RigidbodyType2D.Dynamic;
		m_fishAnimator = transform.Find("fish_holder 1").Find("fish_animation").gameObject.GetComponent<Animator>();
		NextTarget();
		m_arrPartOnWater = m_waterPool.GetComponent<WaterPool>().arrRogdollPartOnWater;
		// The pool's delay becomes the interval between bites in UpdateFhishInBody.
		m_attackDelay = m_waterPool.GetComponent<WaterPool>().fishAttackDelay;
		m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		if (!m_inited)
		{
			return;
		}
		if (m_dead)
		{
			return;
		}
		m_currentAttackOffset += Time.deltaTime;
		// The pool's top-left point is refreshed only in build state or for hand fish.
		// UpdateAttackRagdoll converts ragdoll positions against it.
		if (Game.state == "build" || m_handFish)
		{
			UpdatePoints();
		}
		if (Game.state != "build")
		{
			UpdateFhishInBody();
		}
		// While the fish is on a wall or floor, it hops every 2 to 3 seconds.
		if (!m_inFreez && m_onFloor > 0)
		{
			m_currOnFloorTime -= Time.deltaTime;
			if (m_currOnFloorTime < 0f)
			{
				m_currOnFloorTime = Random.Range(2, 4);
				// The raw force has x in [-20, 20] and y in [40, 60]. It is rotated by the
				// difference between its angle to world up and its angle to the opposite of
				// gravity, so the hop points away from gravity whatever direction gravity has.
				Vector2 jumpForce = new Vector2(Random.Range(-1f, 1f), Random.Range(2f, 3f)) * 20f;
				float upAngle = HandyFunctions.AngleBetweenVector(jumpForce, new Vector2(0f, 10f));
				m_rigidbody.AddTorque(Random.Range(-1, 1) * 1.6f);
				float gravityAngle = HandyFunctions.AngleBetweenVector(jumpForce, -Physics2D.gravity);
				jumpForce = Quaternion.Euler(0f, 0f, gravityAngle - upAngle) * (Vector3)jumpForce;
				m_rigidbody.AddForce(jumpForce);
			}
		}
		// The balloon delay only counts down while a balloon is attached. The rope is enforced
		// once the delay goes negative.
		if (m_onBaloon > 0)
		{
			m_onBaloonDelay -= Time.deltaTime;
		}
		if (m_inFreez)
		{
			m_currFreezTime += Time.deltaTime;
			if (m_currFreezTime > m_maxFreezTime)
			{
				Unfreez();
			}
		}
		if (m_onFire)
		{
			m_currFireTime += Time.deltaTime;
			if (m_currFireTime > m_maxFireTime)
			{
				StopBurn();
			}
		}
		// In hand mode, this sums the path length travelled out of water. The sum stops once the
		// fish latches onto a part, because that clears m_canUpdateNotInWaterMove.
		if (GameMode.IsHandMode() && !m_inWater && m_canUpdateNotInWaterMove)
		{
			Vector2 moved = transform.position - m_prevNotInWaterPos;
			m_prevNotInWaterPos = transform.position;
			m_notInWaterDistance += moved.magnitude;
			Achievement254.Update(m_notInWaterDistance);
		}
		// This distance accumulates while on a saw and is exposed through onSawDistance.
		if (m_onSaw)
		{
			float moved = Vector3.Distance(transform.position, m_prevOnSawPos);
			m_prevOnSawPos = transform.position;
			m_onSawDistance += moved;
		}
	}

	public float onSawDistance
	{
		get
		{
			return m_onSawDistance;
		}
	}

	private void FixedUpdate()
	{
		if (!m_inited)
		{
			return;
		}
		// An attached or dead fish is no longer steered.
		if (m_attack || m_dead)
		{
			return;
		}
		m_speedMult = m_speedMultTarget;
		if (!m_inFreez)
		{
			UpdateFishSpeed();
			if (m_inWater)
			{
				UpdateAttackRagdoll();
			}
		}
	}

	private void UpdatePoints()
	{
		m_poolTopLeftPoint = m_waterPool.transform.position;
	}

	/// <summary>
	/// Steering works in pool-local space, using m_targetPoint and the local position the fish has
	/// while parented to the pool. Only the retarget check and the balloon rope run when the fish
	/// is out of water.
	/// </summary>
	private void UpdateFishSpeed()
	{
		HandyFunctions.DrawCircle(m_waterPool.transform.TransformPoint(m_targetPoint), 0.15f, 20, Color.red);
		m_direction = m_targetPoint - transform.localPosition;
		float distance = m_direction.magnitude;
		float targetDistance = m_direction.magnitude;
		if (m_inWater)
		{
			// For a target above the surface (y > 0) that is more than 1.5 away, the fish aims 1.5
			// below it, so it approaches from underwater before breaking the surface.
			if (m_targetPoint.y > 0f && distance > 1.5f)
			{
				m_direction = m_targetPoint + new Vector3(0f, -1.5f) - transform.localPosition;
				distance = m_direction.magnitude;
			}
			float angle = HandyFunctions.AngleBetweenVector(m_rigidbody.velocity, m_direction);
			// A near-zero velocity is replaced with the fish's forward axis, so the turn angle
			// below has a direction to work from.
			if (m_rigidbody.velocity.magnitude < 0.1f)
			{
				m_rigidbody.velocity = transform.TransformVector(new Vector3(1f, 0f));
			}
			float turnAngle = angle;
			float speedBoost = 1f;
			// The turn is clamped to ±m_angleSpeed. For example, a 30° error turns only 4° this
			// step.
			if (Mathf.Abs(angle) > m_angleSpeed)
			{
				turnAngle = Mathf.Sign(angle) * m_angleSpeed;
			}
			if (m_targetPoint.y > 0f)
			{
				// Near the surface and within 0.5 of an above-water target, speed is tripled so
				// the fish leaps out.
				if (transform.localPosition.y > -0.25f && distance < 0.5)
				{
					speedBoost = 3f;
				}
			}
			m_rigidbody.velocity = Quaternion.Euler(0f, 0f, turnAngle) * (Vector3)m_rigidbody.velocity * speedBoost;
			if (m_rigidbody.velocity.magnitude != m_speed * m_speedMult)
			{
				// The velocity is renormalized to the exact speed: 1 when idling, 3 when boosted
				// idle.
				m_rigidbody.velocity = m_rigidbody.velocity.normalized * m_speed * m_speedMult * speedBoost;
			}
			if (!isInBlackHole)
			{
				transform.eulerAngles = new Vector3(0f, 0f, HandyFunctions.AngleBetweenVector(Vector3.right, m_rigidbody.velocity));
			}
		}
		if (m_onBaloon > 0 && m_baloonRopePos != null && m_onBaloonDelay < 0f)
		{
			float ropeDistance = Vector3.Distance(transform.position, m_baloonRopePos.position);
			Debug.Log("tmpDst: " + ropeDistance);
			float maxRopeLength = 0.727f;
			// The fish is pulled back toward the rope point, keeping 99% of the overshoot. At a
			// distance of 1.0, the excess of 0.273 shrinks to 0.270, leaving a distance of 0.997.
			if (ropeDistance > maxRopeLength)
			{
				float excess = ropeDistance - maxRopeLength;
				Vector3 offset = transform.position - m_baloonRopePos.position;
				offset = offset.normalized * (maxRopeLength + excess * 0.99f);
				transform.position = m_baloonRopePos.position + offset;
			}
		}
		// Arrival is judged on the unadjusted distance to the real target, not the below-surface
		// aim point.
		if (targetDistance <= 0.15)
		{
			NextTarget();
		}
	}

	private void NextTarget()
	{
		// While attacking, the ragdoll-derived target is kept rather than replaced with a random
		// one.
		if (m_attacking)
		{
			return;
		}
		float halfOffset = m_offsetWater * 0.5f;
		// Hand fish stay 0.9 from the sides, and their depth range starts from world y = -4
		// converted into pool space. Other fish use half the inset. For a 4x3 pool, x falls in
		// [0.45, 3.55] and y in [-2.55, 0.5].
		if (m_handFish)
		{
			m_targetPoint.x = Random.Range(m_offsetWater, m_poolSize.x - m_offsetWater);
			Vector3 bottom = m_waterPool.transform.InverseTransformPoint(new Vector3(0f, -4f, 0f));
			m_targetPoint.y = Random.Range(bottom.y, 0.5f);
		}
		else
		{
			m_targetPoint.x = Random.Range(halfOffset, m_poolSize.x - halfOffset);
			m_targetPoint.y = Random.Range(-m_poolSize.y + halfOffset, 0.5f);
		}
	}

	public void StopAttack()
	{
		m_ragdollPart = null;
		m_attacking = false;
		m_speedMultTarget = 0.5f;
		NextTarget();
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		if (Game.state == "build")
		{
			return;
		}
		if (_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			return;
		}
		if (_collider.gameObject.tag == "Player" && m_inFreez)
		{
			return;
		}
		// After each latch there is a 0.1 second cooldown. The counter is reset at the end of a
		// latch and grows every Update.
		if (m_currentAttackOffset < m_attackOffset)
		{
			return;
		}
		if (_collider.gameObject.tag == "saw")
		{
			m_onSaw = true;
			m_prevOnSawPos = transform.position;
			Achievement314.AddFish(this);
		}
		else
		{
			m_onSaw = false;
		}
		if (_collider.gameObject.tag == "Player" && _collider.gameObject.name != "body2")
		{
			// Latching turns off both colliders and physics, and parents the fish to the bitten
			// part, so it moves with the ragdoll.
			m_box2.enabled = false;
			GetComponent<CircleCollider2D>().enabled = false;
			m_rigidbody.simulated = false;
			m_attack = true;
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
			if (GameMode.IsHandMode())
			{
				if (Achievement264.HaveFish(this) && !part.IsBoxPartType())
				{
					Achievement265.Fish();
				}
				Achievement264.RemoveFish(this, true);
			}
			cachedTransform.parent = _collider.gameObject.transform;
			m_canUpdateNotInWaterMove = false;
			if (!part.IsBoxPartType())
			{
				part.IncWaterFishes();
			}
			Vector3 toPart = _collider.gameObject.transform.position - transform.position;
			Vector3 forward = transform.TransformVector(new Vector3(1f, 0f, 0f));
			float angle = HandyFunctions.AngleBetweenVector(forward, toPart);
			Debug.Log("angle: " + angle);
			// The fish snaps to face the part only when it is more than 20° off.
			if (Mathf.Abs(angle) > 20f)
			{
				transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + angle);
			}
			// m_attack is already true here, so SetInWater records the exit without calling
			// StopAttack or changing the new parent.
			SetInWater(false);
			if (m_handFish)
			{
				m_waterPool.GetComponent<WaterPool>().RemoveFish(gameObject);
			}
			m_fishAnimator.SetBool("attack", true);
			if (OnAnimChangedEvent != null)
			{
				OnAnimChangedEvent("attack", true);
			}
			// This pool counter is decremented again when the fish runs out of ammo.
			m_waterPool.GetComponent<WaterPool>().fishOnRagdoll++;
			m_currentAttackOffset = 0f;
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "walls")
		{
			m_onFloor++;
		}
	}

	private void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.tag == "walls")
		{
			m_onFloor--;
		}
	}

	public void SetInWater(bool flag)
	{
		// Before Init there is no rigidbody, and the call does nothing.
		if (m_rigidbody == null)
		{
			return;
		}
		m_inWater = flag;
		if (flag)
		{
			Achievement258.AddFish(this);
		}
		else
		{
			Achievement258.RemoveFish(this);
			m_prevNotInWaterPos = transform.position;
		}
		// Leaving water while not attached abandons any chase.
		if (m_waterPool != null && !flag && !m_attack)
		{
			StopAttack();
		}
		if (!m_attack && m_rigidbody != null)
		{
			if (flag)
			{
				// In water the fish ignores gravity and is parented to the pool, which keeps its
				// localPosition in the space the steering uses. Out of water it falls and is
				// unparented.
				m_rigidbody.gravityScale = 0f;
				transform.parent = m_waterPool.transform;
			}
			else
			{
				m_rigidbody.gravityScale = 1f;
				transform.parent = null;
			}
		}
	}

	public void Attack()
	{
		// The gate is opened by UpdateAttackRagdoll every 0.5 seconds. A call consumes it even
		// when no part is available.
		if (!m_canAttack)
		{
			return;
		}
		m_canAttack = false;
		if (m_arrPartOnWater.Count > 0)
		{
			m_speedMultTarget = 1f;
			m_ragdollPart = m_arrPartOnWater[Random.Range(0, m_arrPartOnWater.Count)];
			m_attacking = true;
		}
	}

	private void UpdateAttackRagdoll()
	{
		m_currentAttakingDaley += Time.deltaTime;
		if (m_currentAttakingDaley >= m_attakingDaley)
		{
			m_currentAttakingDaley = 0f;
			m_canAttack = true;
			Attack();
		}
		// While chasing, the target is the part's world position relative to the pool's top-left
		// point.
		if (m_attacking && m_ragdollPart)
		{
			Vector2 target = new Vector2();
			target.Set(m_ragdollPart.transform.position.x - m_poolTopLeftPoint.x, m_ragdollPart.transform.position.y - m_poolTopLeftPoint.y);
			m_targetPoint = target;
		}
	}

	/// <summary>
	/// Returns the fish to a live, unattached state under the pool. Sorting orders are restored
	/// from those recorded by the additive path of SetRenderOffset.
	/// </summary>
	public void Reset()
	{
		m_dead = false;
		m_attacking = false;
		m_attack = false;
		transform.SetParent(m_waterPool.transform);
		Ragdoll.SetActiveRecursively(gameObject, true);
		if (GameMode.GetGameMode() != 5)
		{
			transform.Find("objForOutline").gameObject.SetActive(false);
		}
		gameObject.GetComponent<Collider2D>().enabled = true;
		m_fishAnimator.SetBool("attack", false);
		m_fishAnimator.SetBool("wait", false);
		if (OnAnimChangedEvent != null)
		{
			OnAnimChangedEvent("attack", false);
		}
		NextTarget();
		ResetSortingOrder();
		m_ragdollPart = null;
	}

	private void UpdateFhishInBody()
	{
		if (m_attack)
		{
			m_fishAttackDelay += Time.deltaTime;
			// One bite happens per m_attackDelay seconds. With ammo 3 and a delay of 0.5, bites
			// land at 0.5, 1.0 and 1.5 seconds, and the fish dies at 1.5 seconds.
			if (m_fishAttackDelay >= m_attackDelay)
			{
				m_fishAttackDelay = 0f;
				if (m_ammo > 0)
				{
					RagdollPart part = transform.parent.gameObject.GetComponent<RagdollPart>();
					if (m_handFish)
					{
						// Hand fish deal damage directly with their HM_Fish damage, play the
						// piranha sound and spawn blood along their forward axis. Other fish leave
						// the bite to the pool.
						part.GetRagdoll().DealDamage(part.GetPartType(), GetComponent<HM_Fish>().m_damage, 21, default(Vector2), false, gameObject, 0);
						SoundManager.PlayPiranhas(1f);
						GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(part, transform.position, transform.TransformVector(new Vector3(1f, 0f, 0f)), 0.5f, true, true);
					}
					else
					{
						m_waterPool.GetComponent<WaterPool>().AttackRagdoll(part, 0f);
					}
					m_ammo--;
				}
			}
			// This is checked every frame while attached, so a fish that latches with zero ammo
			// dies at once.
			if (m_ammo == 0)
			{
				m_dead = true;
				// Dead fish sprites are pushed 100 sorting orders forward.
				ChangeOrderInLayer(gameObject);
				m_waterPool.GetComponent<WaterPool>().fishOnRagdoll--;
				enabled = false;
				m_fishAnimator.SetBool("wait", true);
			}
		}
	}

	/// <summary>
	/// Recurses depth-first through all descendants, not including _parent's own renderer.
	/// </summary>
	private void ChangeOrderInLayer(GameObject _parent)
	{
		for (int count = _parent.transform.childCount, i = 0; i < count; i++)
		{
			GameObject child = _parent.transform.GetChild(i).gameObject;
			if (child.GetComponent<SpriteRenderer>() != null)
			{
				SpriteRenderer sprite = child.GetComponent<SpriteRenderer>();
				sprite.sortingOrder = sprite.sortingOrder + 100;
			}
			ChangeOrderInLayer(child);
		}
	}

	public void SetRenderOffset(string _layer = "", int _offset = 0, bool _isAdd = false)
	{
		// The step is multiplied by the index in place, so repeated calls compound. With index 3,
		// the step goes 1 → 3 → 9.
		m_offsetStepInOrder *= m_index;
		if (_isAdd)
		{
			// The additive path shifts every collected sprite and records the result for
			// ResetSortingOrder, matching sprites by index.
			for (int i = 0; i < m_arrSprites.Count; i++)
			{
				SpriteRenderer sprite = m_arrSprites[i];
				sprite.sortingOrder = sprite.sortingOrder + m_offsetStepInOrder;
				m_startSortingOrder.Add(m_arrSprites[i].sortingOrder);
			}
		}
		else
		{
			Transform fishAnimation = transform.Find("fish_holder 1").Find("fish_animation");
			int bodyOrder = fishAnimation.Find("fish_body").Find("body").gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			// Most named parts become current + _offset - 5, while the eye, pupil and fish_ch
			// parts become current + _offset. With current 2 and offset 10, that gives 7 and 12.
			fishAnimation.Find("fish_body").Find("body").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - bodyOrder);
			fishAnimation.Find("fish_ch").Find("fish_ch").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset + fishAnimation.Find("fish_ch").Find("fish_ch").gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			fishAnimation.Find("fish_ch0").Find("fish_ch0").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - fishAnimation.Find("fish_ch0").Find("fish_ch0").gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			fishAnimation.Find("fish_fin").Find("fish_fin").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - fishAnimation.Find("fish_fin").Find("fish_fin").gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			fishAnimation.Find("fish_fin0").Find("fish_fin0").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - fishAnimation.Find("fish_fin0").Find("fish_fin0").gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			fishAnimation.Find("fish_fin1").Find("fish_fin1").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - fishAnimation.Find("fish_fin1").Find("fish_fin1").gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			fishAnimation.Find("fish_eye").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset + fishAnimation.Find("fish_eye").gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			fishAnimation.Find("fish_pupil").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset + fishAnimation.Find("fish_pupil").gameObject.GetComponent<SpriteRenderer>().sortingOrder;
			fishAnimation.Find("fish_finn").Find("GameObject").gameObject.GetComponent<SpriteRenderer>().sortingOrder = _offset - (5 - fishAnimation.Find("fish_finn").Find("GameObject").gameObject.GetComponent<SpriteRenderer>().sortingOrder);
		}
		if (_layer != string.Empty)
		{
			for (int i = 0; i < m_arrSprites.Count; i++)
			{
				m_arrSprites[i].sortingLayerName = _layer;
			}
		}
	}

	private void ResetSortingOrder()
	{
		for (int i = 0; i < m_arrSprites.Count; i++)
		{
			m_arrSprites[i].sortingOrder = m_startSortingOrder[i];
		}
	}

	private void SetRenderSprite(GameObject _parent, bool _isInPool)
	{
		if (!_isInPool)
		{
			// Stores one below the parent sprite's order, and only for objects outside the pool.
			m_offset = _parent.GetComponent<SpriteRenderer>().sortingOrder - 1;
		}
	}

	/// <summary>
	/// Collects renderers depth-first, excluding the root. This list order is the index order used
	/// for m_startSortingOrder.
	/// </summary>
	private void CraeteSpritesArray(GameObject _parent)
	{
		for (int i = 0; i < _parent.transform.childCount; i++)
		{
			if (_parent.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>())
			{
				m_arrSprites.Add(_parent.transform.GetChild(i).gameObject.GetComponent<SpriteRenderer>());
			}
			CraeteSpritesArray(_parent.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Needs Init to have run first, since it touches the rigidbody and collider that Init fetched.
	/// </summary>
	public void PlayMode()
	{
		m_ammo = m_ammoMax;
		enabled = true;
		m_box2.enabled = true;
		m_rigidbody.simulated = true;
	}

	public void BuildingMode()
	{
		// Reset clears m_attack first, so the later SetInWater(false) unparents the fish and stops
		// any chase.
		Reset();
		NewStartPos();
		m_box2.enabled = false;
		m_rigidbody.velocity = new Vector2(0f, 0f);
		m_rigidbody.simulated = false;
		GetComponent<CircleCollider2D>().enabled = true;
		SetInWater(false);
		m_onFloor = 0;
		Unfreez();
		// The fish is reparented last, because SetInWater(false) above set its parent to null.
		transform.parent = m_waterPool.transform;
	}

	public int ammo
	{
		get
		{
			return m_ammo;
		}
		set
		{
			m_ammo = value;
		}
	}

	public int index
	{
		get
		{
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}

	public int GetMaxAmmo()
	{
		return m_ammoMax;
	}

	public bool inWater
	{
		get
		{
			return m_inWater;
		}
	}

	private void OnDestroy()
	{
		if (m_waterPool != null)
		{
			m_waterPool.GetComponent<WaterPool>().RemoveFish(gameObject);
		}
	}

	/// <summary>
	/// Balloons are counted, so several can hold the fish at once. Only the first attachment
	/// restarts the 2 second delay, the newest rope point wins, and the rope point is cleared when
	/// the count returns to zero.
	/// </summary>
	public void SetOnBaloon(bool flag, Transform ropePos)
	{
		if (flag)
		{
			if (m_onBaloon == 0)
			{
				m_onBaloonDelay = 2f;
			}
			m_onBaloon++;
			m_baloonRopePos = ropePos;
		}
		else
		{
			m_onBaloon--;
			if (m_onBaloon == 0)
			{
				m_baloonRopePos = null;
			}
		}
	}

	public bool isInBlackHole
	{
		get
		{
			return m_isInBlackHole;
		}
		set
		{
			m_isInBlackHole = value;
		}
	}

	public void Freez()
	{
		// Freezing again restarts the 5 second timer. The achievement progresses only on the first
		// freeze of each fish, since m_achFreez is never cleared.
		m_inFreez = true;
		if (m_rigidbody != null)
		{
			m_rigidbody.velocity *= 0.5f;
		}
		m_iceSprite.enabled = true;
		m_iceSparks.Play();
		m_currFreezTime = 0f;
		if (!m_achFreez)
		{
			m_achFreez = true;
			Achievement289.ProgressFishes();
		}
	}

	public void Unfreez()
	{
		m_inFreez = false;
		m_iceSprite.enabled = false;
		if (m_iceSparks.isPlaying)
		{
			m_iceSparks.Stop();
		}
	}

	/// <summary>
	/// Each particle system is stopped only if it is running. Burn does the reverse and restarts
	/// the 3 second timer on every call.
	/// </summary>
	private void StopBurn()
	{
		m_onFire = false;
		if (!m_fire2.isStopped)
		{
			m_fire2.Stop();
		}
		if (!m_fire1.isStopped)
		{
			m_fire1.Stop();
		}
	}

	public void Burn()
	{
		m_onFire = true;
		m_currFireTime = 0f;
		if (m_fire2.isStopped)
		{
			m_fire2.Play();
		}
		if (m_fire1.isStopped)
		{
			m_fire1.Play();
		}
	}
}
