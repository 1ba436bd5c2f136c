/*
 * Runs a caged bug weapon: in play mode the door opens and a physics-driven bug hops about,
 * jumping when a downward raycast finds a wall close below and biting ragdoll parts on a cooldown
 * until its ammo is gone, when it dies and scatters debris. Freeze and fire each run a timer in
 * Update that ends the effect. Building mode returns the bug and its debris to the positions
 * recorded by PlayMode and resets its timers. Init is guarded so that Start and InitForHandMode
 * can both call it, and in hand mode the object registers with HM_Box_eye and destroys itself a
 * second after dying.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monstro : BaseWeapon {
	/// <summary>
	/// Lets listeners mirror animator changes: the type is "bool" or "trigger", followed by the
	/// parameter name and value.
	/// </summary>
	public delegate void OnAnimChanged(string type, string name, bool val);
	public event OnAnimChanged OnAnimChangedEvent;

	private const string STATE_BUILD = "build";
	private const int WEAPON_TYPE_MONSTRO = 32;
	private const int PLACEMENT_TOP = 1;
	private const int PLACEMENT_LEFT = 2;
	private const int PLACEMENT_RIGHT = 3;
	private const int PLACEMENT_BOT = 4;

	private bool m_isDead = false;
	private Animator m_doorAnim;
	private Animator m_bugAnim;
	private GameObject m_bug;
	private Rigidbody2D m_bugBody;
	private Vector2 m_startBugPos = new Vector2();
	private Vector2 m_direction = new Vector2(1, 1);
	private GameObject m_particle;
	private SpriteRenderer m_iceSprite;
	private bool m_inFreez = false;
	private float m_currFreezTime = 0;
	private const float MAX_FREEZ_TIME = 5f;
	private bool m_onFire = false;
	private float m_currFireTime = 0;
	private const float MAX_FIRE_TIME = 3;
	/// <summary>
	/// Seconds left until the next bite; Update counts it down and each bite sets it back to
	/// m_attackDelay.
	/// </summary>
	private float m_attackeOffset = 0;

	private ParticleSystem m_iceSpark;
	private ParticleSystem m_fire1;
	private ParticleSystem m_fire2;
	private ParticleSystem m_bugBoom;

	private GameObject m_boom;

	private GameObject m_border;
	private GameObject m_borderBack;

	private bool m_inited = false;
	/// <summary>
	/// Makes the freeze achievement count only once per object.
	/// </summary>
	private bool m_achFreez = false;

	private RaycastHit2D[] m_arrReacast;
	/// <summary>
	/// Seconds until the next ground probe: 0.1 normally, or 1 after a wall has triggered a jump.
	/// </summary>
	private float m_raycastOffset = 0;

	/// <summary>
	/// Countdown in seconds to self-destruction; a negative value means none is pending.
	/// </summary>
	private float m_destroyIn = -1f;

	#region Jump
	private Vector2 m_baseDirection = new Vector2(1, 1);
	private Vector2 m_baseScale = new Vector2(1, 1);
	/// <summary>
	/// Impulse strength, rerolled to 7 or 8 after each jump because integer Random.Range excludes
	/// the maximum.
	/// </summary>
	private float m_speed = 8;
	#endregion

	#region Boom
	private List<Rigidbody2D> m_boomParts = new List<Rigidbody2D>();
	private List<Vector2> m_boomPartsStartPos = new List<Vector2>();
	#endregion

	#region Init
	protected override void Start() {
		Init();
	}

	public void Init() {
		if (m_inited) {
			return;
		}

		if (GameMode.IsHandMode()) {
			this.GetComponent<GridElement>().SetWeaponType(WEAPON_TYPE_MONSTRO);
		}

		m_inited = true;
		// BaseWeapon setup runs after the flag is set, and then the bug's AudioSource replaces
		// _audioSource.
		base.Start();
		m_bug = transform.Find("Bugs").gameObject;
		_audioSource = m_bug.GetComponent<AudioSource>();
		m_needFollowRagdollParts = false;
		m_bugAnim = m_bug.transform.Find("bug").GetComponent<Animator>();
		m_doorAnim = transform.Find("Bugs_dor 1 (1)").gameObject.GetComponent<Animator>();
		m_bugBody = m_bug.GetComponent<Rigidbody2D>();
		m_bug.SetActive(false);
		// The first bite after setup waits a full attack delay, and BuildingMode later sets this
		// to 0.
		m_attackeOffset = m_attackDelay;

		m_attackEnded = m_bug.transform.Find("bug").gameObject.GetComponent<AttackEnded>();
		m_particle = m_bug.transform.Find("bug").Find("part").gameObject;
		m_particle.SetActive(false);
		m_boom = transform.Find("Bugs").Find("boom").gameObject;
		m_boom.SetActive(false);
		m_iceSprite = transform.Find("Bugs").Find("ice").GetComponent<SpriteRenderer>();

		m_iceSpark = transform.Find("Bugs").Find("ice").Find("ice_sparks").GetComponent<ParticleSystem>();
		m_fire1 = transform.Find("Bugs").Find("fire").GetComponent<ParticleSystem>();
       	m_fire2 = transform.Find("Bugs").Find("fire_2").GetComponent<ParticleSystem>();
		m_bugBoom = transform.Find("Bugs").Find("bug_boom").GetComponent<ParticleSystem>();
		m_bugBoom.Stop();

		m_fire1.Stop();
        m_fire2.Stop();
        m_iceSpark.Stop();

		// The jump side is chosen once per object and reused by every PlayMode.
		SetJumpParameters();

		m_border = transform.Find("Bugs_dor 1 (1)").gameObject;
		m_borderBack = transform.Find("Bugs_dor 1 (1)").Find("back").gameObject;

		if (GameMode.IsHandMode()) {
			HM_Box_eye.AddTarget(m_bug.transform);
		}
	}

	void OnDestroy() {
		if (GameMode.IsHandMode()) {
			if (m_bug) {
				HM_Box_eye.RemoveTarget(m_bug.transform);
			}
		}
	}

	public override void InitLevel(int lvl) {
		m_lvl = lvl;
        
		switch (m_lvl) {
			case 1:
				break;

			case 2:
				break;
		}
	}
	#endregion

	protected override void Update() {
		// The countdown runs before the build and death checks, so a dead bug is still destroyed.
		if (m_destroyIn > 0) {
			m_destroyIn -= Time.deltaTime;
			if (m_destroyIn < 0) {
				Destroy(gameObject);
			}
		}
		base.Update();

		if (Game.state == STATE_BUILD) {
			return;
		}

		if (m_isDead) {
			return;
		}

		m_attackeOffset -= Time.deltaTime;
		UpdateFall();
		UpdateRaycast();

		// Both timers advance while frozen, and the fire block below advances both again while
		// burning.
		if (m_inFreez) {
			m_currFreezTime += Time.deltaTime;
			m_currFireTime += Time.deltaTime;
			if (m_currFreezTime > MAX_FREEZ_TIME) {
				StopFreez(false);
			}
		} else {
			if (m_iceSprite.color.a > 0) {
				m_iceSprite.color = new Color(1, 1, 1, m_iceSprite.color.a - Time.deltaTime * 2); // время оттаивания 0.5 сек
			}
		}

		if (m_onFire) {
			m_currFireTime += Time.deltaTime;
			m_currFreezTime += Time.deltaTime;
			if (m_currFireTime > MAX_FIRE_TIME) {
				StopBurn();
			}
		}
		
	}
	#region Freez
	/// <summary>
	/// Each call restarts the 5-second freeze and halves the current velocity, so repeated freezes
	/// keep slowing the bug.
	/// </summary>
	public void Freez() {
		if (!m_isDead) {	
			if (m_iceSpark.isStopped) {
				m_iceSpark.Play();	
			}
			m_bugBody.velocity *= 0.5f;		
			m_inFreez = true;
			m_currFreezTime = 0;
			m_iceSprite.color = new Color(1, 1, 1, 1);
			m_bugAnim.SetBool("frozen", true);
			if (OnAnimChangedEvent != null) {
				OnAnimChangedEvent("bool", "frozen", true);
			}

			if (!m_achFreez) {
				m_achFreez = true;
				Achievement289.ProgressMonsters();
			}
		}
	}

	/// <summary>
	/// Ending a freeze sends the bug into a new jump and clears the poison animation; zeroAlpha
	/// hides the ice at once instead of letting Update fade it.
	/// </summary>
	public void StopFreez(bool zeroAlpha = false) {
		if (!m_isDead) {
			if (!m_iceSpark.isStopped) {
				m_iceSpark.Stop();
			}
			
			m_inFreez = false;	
			Jump();	
			ExitPoisonFun();
			m_bugAnim.SetBool("frozen", false);
			if (OnAnimChangedEvent != null) {
				OnAnimChangedEvent("bool", "frozen", false);
			}
			
			if (zeroAlpha) {
				m_iceSprite.color = new Color(1, 1, 1, 0);
			}
		}
	}

	public bool GetInFreez() {
		return m_inFreez;
	}
	#endregion
	private void UpdateFall() {
		if (m_attackEnded.IsEnded()) { // когда проигрануласть анимация атаки
			m_attackEnded.Reset();
			m_bugBody.position = m_startBugPos; // возвращаемся на место
			StartCoroutine(Hide(m_bug, 0)); // отключаем тельце
		}
	}
    
	#region HandMode

	/// <summary>
	/// Shows the bug as a static display, with door, quad and radius renderer hidden, the bug at
	/// the origin, every collider off and all effects stopped.
	/// </summary>
	public void InitForHandMode() {
		Init();

		m_doorAnim.gameObject.SetActive(false);
		transform.Find("quad").gameObject.SetActive(false);
		transform.Find("radius_renderer").gameObject.SetActive(false);

		m_bug.transform.localPosition = new Vector3(0, 0, 0);
		m_bug.SetActive(true);
        m_bug.GetComponent<BoxCollider2D>().enabled = false;
        m_bug.transform.Find("bug").GetComponent<BoxCollider2D>().enabled = false;
        transform.GetComponent<BoxCollider2D>().enabled = false;
        m_bugBoom.Stop();
        m_fire1.Stop();
        m_fire2.Stop();
        m_iceSpark.Stop();
	}

	#endregion

	#region Play
	public override void PlayMode() {
        base.PlayMode();
		m_doorAnim.SetTrigger("open");
        m_bug.SetActive(true);
        m_bug.GetComponent<BoxCollider2D>().enabled = true;
        m_bug.transform.Find("bug").GetComponent<BoxCollider2D>().enabled = true;
        m_bugBoom.Stop();

        // The start position is captured on each play so that attack landings and BuildingMode can
        // return the bug to it.
        m_startBugPos = m_bugBody.position;
        m_bugBody.isKinematic = false;
        ResetJumpParameters();

		// The lists are cleared first so that repeated plays don't add the debris parts twice.
		m_boomParts.Clear();
		m_boomPartsStartPos.Clear();
		for (int i = 0; i < m_boom.transform.childCount; i++) {
			m_boomParts.Add(m_boom.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>());
			m_boomPartsStartPos.Add(m_boom.transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>().position);
		}
	
		if (!m_fire2.isStopped) {
			m_fire2.Stop();
		}

		if (!m_fire1.isStopped) {
			m_fire1.Stop();
		}

        if (!m_iceSpark.isStopped) {
			m_iceSpark.Stop();
		}

		Achievement111.AddMonster();

		m_border.GetComponent<Renderer>().sortingLayerName = "Back";
		m_borderBack.GetComponent<Renderer>().sortingLayerName = "Back";
    }

    /// <summary>
    /// StopFreez runs first because it calls Jump, and the velocity reset and kinematic switch
    /// below then cancel that impulse.
    /// </summary>
    public override void BuildingMode() {
		StopFreez(true);
        base.BuildingMode();
		m_doorAnim.SetTrigger("close");
        m_bugAnim.Play("Bug_drop");

        m_bugBody.velocity = Vector2.zero; // обнуляем векторы
        m_bugBody.isKinematic = true;
        m_bugBody.position = m_startBugPos;
        StartCoroutine(Hide(m_bug, 0)); 
		m_isDead = false;       
        m_raycastOffset = 0;
        m_attackeOffset = 0;

		m_particle.SetActive(false);

		// Debris is reactivated and moved back before the boom root is hidden, ready for the next
		// Boom.
		for (int i = 0; i < m_boomParts.Count; i++) {
			m_boomParts[i].gameObject.SetActive(true);
			m_boomParts[i].position = m_boomPartsStartPos[i];
		}
		StartCoroutine(Hide(m_boom, 0.01f)); // отключаем боом		

		// The door border draws on the weapon layer while building and on Back during play.
		m_border.GetComponent<Renderer>().sortingLayerName = "Weapons1Back";
		m_borderBack.GetComponent<Renderer>().sortingLayerName = "Weapons1Back";
    }

    IEnumerator Hide(GameObject _obj, float _time) {
            yield return new WaitForSeconds(_time);
            _obj.SetActive(false);
	}
	#endregion

	#region Movement
	public void Jump() {
		if (!m_isDead) {
			// Zeroing velocity first makes each jump's impulse act from rest, and the speed for
			// the next jump is rolled after this one is applied.
			m_bugBody.velocity = Vector2.zero;
			m_bugBody.AddForce(m_direction * m_speed, ForceMode2D.Impulse);
			m_speed = UnityEngine.Random.Range(7, 9);
			WeaponSound.PlayBugJump(_audioSource, 0.25f);
		}
	}

	private void UpdateRaycast() {
		if (m_isDead) {
			return;
		}
		m_raycastOffset -= Time.deltaTime;
		if (m_raycastOffset > 0) {
			return;
		}
		m_arrReacast = Physics2D.RaycastAll(m_bugBody.position, Vector2.down, 1.3f);
		m_raycastOffset = 0.1f;
		for (int i = 0; i < m_arrReacast.Length; i++) {
			if (m_arrReacast[i].collider.gameObject.tag == "walls" && m_arrReacast[i].distance <= 1.2f) {
				m_bugAnim.SetTrigger("jump");
				// After triggering the jump animation, the probe waits 1 second before checking
				// again.
				m_raycastOffset = 1f;
				break;
			}
		}
		m_arrReacast = null;
	}
	#endregion

	#region Direction
	public void ChangeDirection() {
		if (m_isDead) {
			return;
		}
		// A turn cuts speed to two thirds, so 8 becomes about 5.33 until the next Jump rolls a new
		// speed.
		m_speed /= 1.5f;
		m_direction.x *= -1;
		m_bug.transform.localScale = new Vector3(m_bug.transform.localScale.x * -1, m_bug.transform.localScale.y, m_bug.transform.localScale.z);
		m_bug.transform.Find("ice").Find("ice_sparks").localScale = new Vector3(m_bug.transform.localScale.x * 1, 1, 1);
		m_bug.transform.Find("fire_2").localScale = new Vector3(m_bug.transform.localScale.x * 1, 1, 1);
        m_bug.transform.Find("fire").localScale = new Vector3(m_bug.transform.localScale.x * 1, 1, 1);
		m_bug.transform.Find("bug_boom").localScale = new Vector3(m_bug.transform.localScale.x * 1, 1, 1);
	}

	public bool IsFrozen() {
		return m_inFreez;
	}

	public void Bite(RagdollPart _body) {
		if (m_isDead) {
			return;
		}
		// While the cooldown is still positive, a bite does nothing.
		if (m_attackeOffset <= 0) {
			if (GameMode.IsHandMode()) {
				if (!_body.IsBoxPartType()) {
					if (Achievement264.HaveMonster(transform.Find("Bugs").GetComponent<MonstroSensor>())) {
						Achievement265.Monster();
					}
				}
			}
			
			Attack(_body, 0);
			Achievement107.Progress(gameObject);
			Game.instance.decalManager.SpawnAllBlood(_body, m_bugBody.transform.position, m_bugBody.velocity, 1, true, true);
			m_attackeOffset = m_attackDelay;
			// Ammo at or below zero after the attack kills the bug, which stays in place as
			// kinematic, shows the death particles and scatters debris through Boom.
			if (m_ammo <= 0) {
				m_isDead = true;
				m_bugAnim.SetTrigger("dead");
				if (OnAnimChangedEvent != null) {
					OnAnimChangedEvent("trigger", "dead", true);
				}
				m_particle.SetActive(true);
				m_bugBody.isKinematic = true;
				Boom();
				WeaponSound.PlayBugAttack(_audioSource, 1f);

				if (GameMode.IsHandMode()) {
					// Update destroys the object once this second has passed.
					m_destroyIn = 1f;
				}
			} else {
				SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.MONSTER_DIE, 1f, true, true);
			}
		}
	}

	private void SetJumpParameters() {
		// Even odds between direction (0.5, 1) with scale 1 and direction (-0.5, 1) with scale -1.
		if (UnityEngine.Random.Range(0, 100) < 50) {
			m_baseDirection.Set(0.5f, 1); 
			m_baseScale = new Vector3(1, 1, 1);
		} else {
			m_baseDirection.Set(-0.5f, 1); 
			m_baseScale = new Vector3(-1, 1, 1);
		}
		m_speed = UnityEngine.Random.Range(7, 9);
	}

	private void ResetJumpParameters() {
		// Vector2 is a value type, so the flips of m_direction in ChangeDirection leave the base
		// unchanged, and each PlayMode starts on the side picked in Init.
		m_direction = m_baseDirection;
		m_bug.transform.localScale = m_baseScale;
		m_bug.transform.Find("ice").Find("ice_sparks").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
		m_bug.transform.Find("fire_2").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("fire").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
        m_bug.transform.Find("bug_boom").localScale = new Vector3(m_bug.transform.localScale.x * -1, 1, 1);
	}
	#endregion
	#region Boom
	private void Boom() {
		m_boom.SetActive(true);
		float x;
		float y;
		Ragdoll ragdoll = null;

		if (m_lvl == 2) {
			ragdoll = p_game.GetRagdoll();
		}

		for (int i = 0; i < m_boomParts.Count; i++) {
			// Each debris part's x and y are each either a random value between 1 and 2 or -1,
			// with even odds, so parts scatter in all four diagonal directions.
			x = UnityEngine.Random.Range(1.0f, 2.0f);
			y = UnityEngine.Random.Range(1.0f, 2.0f);
			if (UnityEngine.Random.Range(0, 100) < 50) {
				x = -1;
			}
			if (UnityEngine.Random.Range(0, 100) < 50) {
				y = -1;
			}
			m_boomParts[i].AddForce(new Vector2(x, y), ForceMode2D.Impulse);

			// At level 2, the ragdoll fetched once before the loop is poisoned at the bug's
			// position, and the burst effect plays for every part.
			if (m_lvl == 2) {
				if (ragdoll) {
					ragdoll.PutOnPoison(m_bug.transform.position, 1);
				}
				m_bugBoom.Play();
			}

			StartCoroutine(Hide(m_boomParts[i].gameObject, UnityEngine.Random.Range(1.0f, 2.0f))); // случайное время жизни для осколка монстра
		}
		StopBurn();
	}
	#endregion

	#region Poison
	public void EnterPoisonFun() {
		m_bugAnim.SetBool("in_poison", true);
		if (OnAnimChangedEvent != null) {
			OnAnimChangedEvent("bool", "in_poison", true);
		}
	}

	public void ExitPoisonFun() {
		m_bugAnim.SetBool("in_poison", false);
		if (OnAnimChangedEvent != null) {
			OnAnimChangedEvent("bool", "in_poison", false);
		}
	}
	#endregion

	public void Teleportation(GameObject _teleport) {
		// Impulse depends on the teleport's placement: up 1 for top, +2 on x for left, -2 on x for
		// right, and none for bottom.
		switch (_teleport.GetComponent<GridElement>().GetMyPlacement()) {
			case PLACEMENT_TOP:
				AddImpulse(new Vector2(0, 1));
				break;

			case PLACEMENT_BOT:
				break;

			case PLACEMENT_LEFT:
				AddImpulse(new Vector2(2, 0));
				break;

			case PLACEMENT_RIGHT:
				AddImpulse(new Vector2(-2, 0));
				break;
		}
	}

	public void AddImpulse(Vector2 _impuls) {
		m_bug.GetComponent<Rigidbody2D>().AddForce(_impuls, ForceMode2D.Impulse);
	}

	public Vector2 GetPosition() {
		return m_bugBody.position;
	}

	public void Kick(Vector2 dir) {
		m_bugBody.AddForce(dir, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Each call restarts the 3-second burn timer; a dead bug ignores it.
	/// </summary>
	public void Burn() {
		if (!m_isDead) {
			m_onFire = true;
			m_currFireTime = 0;
			if (m_fire2.isStopped) {
				m_fire2.Play();
			}
			if (m_fire1.isStopped) {
				m_fire1.Play();
			}
		} 
	}

	public void StopBurn() {
		m_onFire = false;
		if (!m_fire2.isStopped) {
			m_fire2.Stop();
		}

		if (!m_fire1.isStopped) {
			m_fire1.Stop();
		}
	}

	/// <summary>
	/// Lets the next Bite happen at once.
	/// </summary>
	public void ResetAttacOffset() {
		m_attackeOffset = 0;
	}
}
