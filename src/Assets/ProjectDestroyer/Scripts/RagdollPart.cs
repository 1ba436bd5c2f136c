/*
 * Models one physical piece of a ragdoll. It holds the piece's health, reacts to collisions and
 * hits, and runs timed status effects (burn, freeze, acid, shock, web) on every physics step. Hits
 * arrive through TakeDamage. That method lowers the real health, may kill the part through
 * SetDead, feeds many achievement counters and, depending on the weapon code, starts effects or
 * raises the bullet, blade and hay wound-animation levels. Start resolves the Ragdoll, the
 * managers, the particle systems, the animators and the sprites that later methods use, and Init
 * sets health and part type. Active effects deal periodic damage through the Ragdoll's DealDamage
 * from FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RagdollPart : CachedTransform {

	/// <summary>
	/// Starting health set in the inspector; Start and Init copy it into m_maxHealth and
	/// m_realHealth. TakeDamage lowers m_realHealth first and copies it here near its end, so
	/// GetDamage (which reads this field) and GetCurrHealth (which reads m_realHealth) can differ
	/// during that call.
	/// </summary>
	public float m_health = 100f;

	/// <summary>
	/// Web growth frames, indexed by elapsed web time in FixedUpdate; the web code reads index 0
	/// and Count-1, so the list must not be empty when a web is used.
	/// </summary>
	public List<Sprite> m_webSprites;

	/// <summary>
	/// Neighbouring objects from the inspector. Start converts each one into its RagdollPart in
	/// m_connectedPart, storing null when an object has none, and then sets this list to null.
	/// </summary>
	public List<GameObject> m_arrConnectedPart = new List<GameObject>();

	public List<Sprite> m_arrDamegedBullet = new List<Sprite>();
	
	private List<RagdollPart> m_connectedPart = new List<RagdollPart>();
	
	/// <summary>
	/// Hidden in Start and exposed only through outlineObj.
	/// </summary>
	[SerializeField]
	private GameObject m_outlineObj;
	
	private BaseGUI m_baseGUI;
	
	private ParticleSystem m_fire;
	private ParticleSystem m_fire2;
	private ParticleSystem m_lightening;
	private ParticleSystem m_blood;
	private ParticleSystem m_iceSparkle;
	private ParticleSystem m_poisonPart;
	private ParticleSystem m_voodooBig;
	private ParticleSystem m_voodooSmall;
	
	/// <summary>
	/// Elapsed acid time, counted up to MAX_ACID_TIME. StartAcid lowers it to the given start
	/// value, so the remaining duration is 3 minus that value; for example, StartAcid(0) gives 3
	/// seconds.
	/// </summary>
	private float m_acidTime = 3f;
	
	private bool m_inScale;
	private const float ACID_DAMAGE_DELAY = 0.3f;
	private const float ACID_DAMAGE = 1.5f;

	/// <summary>
	/// Elapsed freeze time, counted up to MAX_FREEZ_TIME; a start value of 4.9 leaves 0.1 seconds.
	/// StopFreez does not reset it, so after a stop it sits just above 5 until the next StartFreez
	/// lowers it.
	/// </summary>
	private float m_freezTime = 5f;
	private HingeJoint2D m_joint;
	
	private float m_maxHealth;
	private float m_realHealth;
	
	private float m_bulletsDamage;
	private int m_bulletsLevel;
	private float m_bladesDamage;
	private int m_bladesLevel;
	private float m_hayDamage;
	private int m_hayLvl;
	
	private bool m_isDead;
	
	public const int T_HEAD = 1;
	public const int T_ARM_L_0 = 2;
	public const int T_ARM_L_1 = 3;
	public const int T_ARM_R_0 = 4;
	public const int T_ARM_R_1 = 5;
	public const int T_BODY_0 = 6;
	public const int T_BODY_1 = 7;
	public const int T_BODY_2 = 8;
	public const int T_LEG_L_0 = 9;
	public const int T_LEG_L_1 = 10;
	public const int T_LEG_R_0 = 11;
	public const int T_LEG_R_1 = 12;
	public const int T_BOX_1 = 13;
	public const int T_BOX_2 = 14;
	public const int T_BOX_3 = 15;
	public const int T_BOX_4 = 16;

	public enum AttackType { FISHWEAPON = 21 }
	public enum DamageTypeBase { SPIDER = 64 }
	
	private Rigidbody2D m_rigidbody;
	private Animator m_animator;
	private Animator m_bulletsAnim;
	private Animator m_bladesAnim;
	private Animator m_hayAnim;
	
	private SpriteRenderer m_burnSprite;
	private SpriteRenderer m_freezSprite;
	private SpriteRenderer m_acidSprite;
	
	private bool m_inAcid;
	
	private bool m_inFreez;
	private float m_freezForce;
	private float m_freezDamageTime;
	private const float MIN_FREEZ_TIME = 0.1f;
	private const float MAX_FREEZ_TIME = 5f;

	private float m_acidDamageTime;
	private const float MAX_ACID_TIME = 3f;

	private float m_burnSpriteAlpha;

	/// <summary>
	/// Floor for the burn overlay alpha while not burning. Each fresh StartBurn adds 0.05, capped
	/// at MAX_MIN_BURN, and StopBurn resets it to 0.
	/// </summary>
	private float m_minBurn;
	private float MAX_MIN_BURN = 0.35f;
	/// <summary>
	/// Elapsed burn time. It starts at and is reset to MAX_BURN_TIME, so no burn damage runs until
	/// StartBurn lowers it.
	/// </summary>
	private float m_burnTime = 3f;
	private float m_burnDamageTime;
	private const float FREEZ_DAMAGE_DELAY = 0.8f;
	private const float FREEZ_DAMAGE = 1.2f;
	private const float MAX_BURN_TIME = 3f;
	private const float MIN_BURN_TIME = 0.3f;
	private const float BURN_DAMAGE_DELAY = 0.25f;
	private const float BURN_DAMAGE = 1.5f;

	/// <summary>
	/// Elapsed shock time, using the same count-up scheme as burn; StopShock does not reset it.
	/// </summary>
	private float m_shockTime = 3f;
	private float m_shockDamageTime;
	private bool m_inBurn;
	private bool m_inShock;
	private const float MAX_SHOCK_TIME = 3f;
	private const float MIN_SHOCK_TIME = 1f;
	private const float SHOCK_DAMAGE = 1f;
	private const float SHOCK_DAMAGE_DELAY = 1f;

	/// <summary>
	/// Highest wound level reached, from 0 to 3; only UpdateDamageLevel raises it and only
	/// ResetDamageLevel lowers it.
	/// </summary>
	private int m_damageLvl;
	
	private Ragdoll m_ragdoll;
	
	private bool m_deathBloodStarted;
	
	private int m_type;
	
	private bool m_helmetDroped;
	
	private GUIManager m_guiManager;
	
	/// <summary>
	/// Hinge limits saved in Start so that StopFreez can restore them after StartFreez locks the
	/// joint.
	/// </summary>
	private JointAngleLimits2D m_jointLimits;

	/// <summary>
	/// -1 means no web frame is shown; otherwise it is the index into m_webSprites of the frame
	/// shown last.
	/// </summary>
	private int m_currentWebFrame = -1;
	private bool m_inWeb;
	private float MAX_WEB_TIME = 1f;
	private float m_currWebTime;
	private float MAX_IN_WEB_TIME = 5f;
	private float m_currInWebTime;
	private bool m_connectedToWallByWeb;
	/// <summary>
	/// -1 means never electrified. Electrify sets it to 0 and Update adds one per frame, so
	/// CanBeElectrified is false for the first five frames after a call.
	/// </summary>
	private int m_electrifiedFrames = -1;
	
	/// <summary>
	/// Counter rather than flag, so several spears can overlap; onSpear is true while it is
	/// positive.
	/// </summary>
	private int m_onSpear;
	
	private bool m_hooked;
	private int m_goblinsCount;

	private bool m_collisionWithBlock;

	private Joint2D m_baseJoint;

	private bool m_onFloor;

	private bool m_collisionWithWalls;

	private int m_waterFishesCount;

	private SpriteRenderer m_webSprite;
	private ParticleSystem m_airFX;

	/// <summary>
	/// Cooldown between wheel hits. ResetWheelDamageTime sets it to m_maxWheelDamageTime, and
	/// FixedUpdate counts it down only while it is positive.
	/// </summary>
	private float m_currWheelDamageTime;
	private float m_maxWheelDamageTime = 0.2f;

	/// <summary>
	/// Rigidbody position cached each physics step; GetPosition returns it, so it can lag the body
	/// by up to one step.
	/// </summary>
	private Vector2 m_position = Vector2.zero;
	
	private DamagesManager m_damagesManager;

	private int m_baloonsCount;
	
	private PolygonCollider2D m_collider;

	/// <summary>
	/// Weapon code of the most recent hit that got past TakeDamage's early returns; -1 until then.
	/// </summary>
	private int m_lastDamageType = -1;

	void Start () {
		
		// Copies the inspector health; Init may override both values later.
		m_realHealth = m_health;
		m_maxHealth = m_health;
		
		m_rigidbody = GetComponent<Rigidbody2D>();
			
		// Falls back to finding the scene object by name when the Game instance has no manager
		// assigned.
		m_damagesManager = Game.instance.damagesManager;
		
		if(m_damagesManager == null)
		{
			m_damagesManager = GameObject.Find("DamagesManager").GetComponent<DamagesManager>();
		}
				
		// Found by object name; SetRagdoll can replace it later. StopBurn and StopShock below call
		// into it, so this lookup must come before them.
		m_ragdoll = GameObject.Find ("ragdoll").GetComponent<Ragdoll>();

		for(int i=0;i<m_arrConnectedPart.Count;++i)
		{
			m_connectedPart.Add(m_arrConnectedPart[i].GetComponent<RagdollPart>());
		}
		
		m_arrConnectedPart = null;
		
		Transform ts = transform;
		
		// The two fire children are optional, but every other child looked up below must exist, or
		// GetComponent is called on a null Transform.
		Transform t = ts.Find("fire");
		
		if(t)
		{
			m_fire = ts.Find("fire").GetComponent<ParticleSystem>();
			m_fire2 = ts.Find("fire_2").GetComponent<ParticleSystem>();
		}
		
		m_iceSparkle = ts.Find("ice_sparks").GetComponent<ParticleSystem>();
		m_iceSparkle.Stop();
		
		m_poisonPart = ts.Find("poison_part").GetComponent<ParticleSystem>();
		m_poisonPart.Stop();

		m_voodooBig = ts.Find("voodoo_big").GetComponent<ParticleSystem>();
		m_voodooBig.Stop();
		
		m_voodooSmall = ts.Find("voodoo_small").GetComponent<ParticleSystem>();
		m_voodooSmall.Stop();

		m_lightening = ts.Find("lighting").GetComponent<ParticleSystem>();
		
		m_blood = ts.Find("blood").GetComponent<ParticleSystem>();
		m_blood.Stop();

		m_animator = GetComponent<Animator>();
		
		m_bulletsAnim = ts.Find("bullets").GetComponent<Animator>();
		
		m_bladesAnim = ts.Find("blades").GetComponent<Animator>();
		
		m_hayAnim = ts.Find("needle").GetComponent<Animator>();
		
		m_burnSprite = ts.Find("fire_img").GetComponent<SpriteRenderer>();
		// m_burnSpriteAlpha is still 0 here, so the burn overlay starts hidden.
		SetBurnSpriteAlpha(m_burnSpriteAlpha);
		
		m_freezSprite = ts.Find("ice").GetComponent<SpriteRenderer>();

		m_acidSprite = ts.Find("poison").GetComponent<SpriteRenderer>();

		
		m_guiManager = Game.instance.guiManager;

		if(m_guiManager == null)
		{
			m_guiManager = GameObject.Find("Canvas").GetComponent<GUIManager>();
		}
		
		m_baseGUI = m_guiManager.GetBaseGUI();

		// Puts burn and shock into their idle state and stops the matching ragdoll idle
		// animations.
		StopBurn();
		StopShock();
		
		m_joint = GetComponent<HingeJoint2D>();
		
		// Limits are saved only when a hinge exists; StartFreez and StopFreez likewise touch the
		// joint only when it is present.
		if(m_joint)
		{
			m_jointLimits = m_joint.limits;
		}

		m_collider = GetComponent<PolygonCollider2D>();

		m_webSprite = transform.Find("web").GetComponent<SpriteRenderer>();
		// Keeps the web sprite's colour but sets alpha 0, so no web shows until FixedUpdate fades
		// it in.
		m_webSprite.color = new Color(m_webSprite.color.r, m_webSprite.color.g, m_webSprite.color.b, 0f);
		
		m_outlineObj.SetActive(false);

		// The joint that RemoveNotBaseJoint keeps; it is whichever Joint2D GetComponent returns
		// first.
		m_baseJoint = GetComponent<Joint2D>();
	}
	
	/// <summary>
	/// Overrides health and part type. Until this runs m_type is 0, which matches no T_ constant,
	/// so every part-type check fails. Only the head gets its air effect, which SetDead on the head
	/// stops, so a head must pass through here before it dies.
	/// </summary>
	public void Init(float health, int type)
	{
		m_health = health;
		m_type = type;
		
		m_realHealth = m_health;
		m_maxHealth = m_health;
		
		if(m_type == T_HEAD)
		{
			m_airFX = transform.Find("air").GetComponent<ParticleSystem>();
			m_airFX.Stop();
		}
	}

	/// <summary>
	/// Starting acid again does not stack. It can only lower elapsed time, it refreshes the overlay
	/// to full alpha and restarts the damage tick. The particle effect and Achievement93 fire only
	/// on the transition into acid.
	/// </summary>
	public void StartAcid (float initialAcidTime) {
		
		if(!m_inAcid)
		{
			if(m_poisonPart && m_poisonPart.isStopped)
			{
				m_poisonPart.Play();
			}
			m_inAcid = true;
			Achievement93.Progress(m_ragdoll.GetPoisonPrc());
		}
		
		if(initialAcidTime < m_acidTime){
			m_acidTime = initialAcidTime;
		}
		
		m_acidSprite.color = new Color(1f, 1f, 1f, 1f);

		m_acidDamageTime = 0f;
	}

	/// <summary>
	/// Leaves m_acidTime as it is; the overlay then fades in FixedUpdate.
	/// </summary>
	public void StopAcid () {
		
		if(m_poisonPart && !m_poisonPart.isStopped)
		{
			m_poisonPart.Stop();
		}
		
		m_inAcid = false;
	}
	
	/// <summary>
	/// On first entry it locks the hinge at its current angle by setting min and max equal;
	/// repeated calls only lower the elapsed time.
	/// </summary>
	public void StartFreez (float initialFreezTime) {

		if(!m_inFreez)
		{
			if(m_iceSparkle)
			{
				if(m_iceSparkle.isStopped || !m_inFreez)
				{
					m_iceSparkle.Play();
				}	
			}
			
			m_inFreez = true;
			
			if(m_joint)
			{
				JointAngleLimits2D limits = new JointAngleLimits2D();
				
				limits.max = m_joint.jointAngle;
				limits.min = m_joint.jointAngle;
				
				m_joint.limits = limits;
			}
		}
		
		if(initialFreezTime < m_freezTime){
			m_freezTime = initialFreezTime;
		}
	}

	/// <summary>
	/// Restores the hinge limits saved in Start and restarts the damage tick.
	/// </summary>
	public void StopFreez () {
		
		if(m_iceSparkle && !m_iceSparkle.isStopped)
		{
			m_iceSparkle.Stop();
		}
		
		m_inFreez = false;

		Achievement58.Stop();
		
		if(m_joint)
		{
			m_joint.limits = m_jointLimits;
		}

		Achievement113.Stop();
		
		m_freezDamageTime = 0f;
	}

	/// <summary>
	/// Burn time counts up to MAX_BURN_TIME, so StartBurn(2.7f) gives 0.3 seconds and StartBurn(0)
	/// gives 3 seconds, about 12 ticks of 1.5 damage. Only a fresh burn raises the scorch floor and
	/// starts the ragdoll's fire idle.
	/// </summary>
	public void StartBurn (float initialBurnTime) {

		if(!m_inBurn)
		{
			if(m_fire)
			{
				if(m_fire.isStopped || !m_inBurn)
				{
					m_fire.Play();
					m_fire2.Play();
				}
			}
			
			m_inBurn = true;

			m_minBurn += 0.05f;
			if(m_minBurn > MAX_MIN_BURN)
			{
				m_minBurn = MAX_MIN_BURN;
			}
			
			m_ragdoll.PlayFireIdle();
		}
		
		if(initialBurnTime < m_burnTime){
			m_burnTime = initialBurnTime;
		}
	}
	
	/// <summary>
	/// Resetting the time to MAX_BURN_TIME ends the burn until StartBurn lowers it again.
	/// </summary>
	public void StopBurn () {
		
		if(m_fire && !m_fire.isStopped)
		{
			m_fire.Stop();
			m_fire2.Stop();
		}
		
		m_inBurn = false;
		m_burnTime = 3f;
		m_burnDamageTime = 0f;
		m_minBurn = 0f;
		
		m_ragdoll.StopFireIdle();
	}

	/// <summary>
	/// Unlike the other effects, the start time is applied only when shock is not already active,
	/// so a repeat call while shocked does not extend it. Without a lightning effect, shock never
	/// starts.
	/// </summary>
	public void StartShock (float initTime) {
		
		if(m_lightening && !m_inShock)
		{	
			if(m_lightening.isStopped)
			{
				m_lightening.Play();
			}
			
			m_inShock = true;
			
			if(initTime < m_shockTime)
			{
				m_shockTime = initTime;
			}

			m_animator.SetBool("in_shock", true);
		}
		
	}

	/// <summary>
	/// Works only when the lightning effect exists. It also clears the animator flag and the damage
	/// tick; elapsed time is left unchanged.
	/// </summary>
	public void StopShock () {
		
		if(m_lightening)
		{
			if(!m_lightening.isStopped)
			{
				m_lightening.Stop();
			}
			
			m_inShock = false;
			
			m_ragdoll.StopShock();

			m_animator.SetBool("in_shock", false);
			
			m_shockDamageTime = 0f;
		}
	}

	public float GetMaxHealth () {
		
		return m_maxHealth;

	}

	/// <summary>
	/// Uses m_health rather than m_realHealth, so it reflects TakeDamage only after that call has
	/// synced the two.
	/// </summary>
	public float GetDamage () {
		
		return m_maxHealth - m_health;

	}

	public float GetCurrHealth () {
		
		return m_realHealth;

	}

	/// <summary>
	/// No upper or lower bound: it can raise health above m_maxHealth, and a negative value lowers
	/// health without any death check.
	/// </summary>
	public void AddHealth (float val) {
		
		m_health += val;
		m_realHealth = m_health;

	}

	public void Heal () {
		
		m_health = m_maxHealth;
		m_realHealth = m_health;

	}

	/// <summary>
	/// Maps the health fraction to a wound level; for example, max 100 and health 50 gives 0.5,
	/// which is level 2. The level is only raised unless ignoreCurrentLvl is set. The head breaks
	/// its helmet once, on the first level change applied.
	/// </summary>
	public int UpdateDamageLevel(bool ignoreCurrentLvl = false)
	{
		float prc = m_health/m_maxHealth;
		int lvl = 0;
		
		if(prc < 0.99f)
			lvl = 1;
		if(prc < 0.66f)
			lvl = 2;
		if(prc < 0.33f)
			lvl = 3;
		
		if(lvl > m_damageLvl || ignoreCurrentLvl)
		{
			
			if(m_type == T_HEAD && !m_helmetDroped)
			{
				m_helmetDroped = true;
				HelmetManager.instance.BreakHelmet();
			}

			m_damageLvl = lvl;
			
			m_animator.SetInteger("damage_level", m_damageLvl);
		}


		return lvl;
	}
	
	/// <summary>
	/// Clears the box damage buckets completely, so the HMBox4 getters return 1 and
	/// UpdateDamageTypes recreates four zeros on the next hit.
	/// </summary>
	public void ResetDamageLevel()
	{
		m_damageLvl = 0;
		
		m_animator.SetInteger("damage_level", 0);

		damagesByType.Clear();
	}

	void Update()
	{
		if(m_electrifiedFrames >= 0)
		{
			m_electrifiedFrames++;
		}
	}

	/// <summary>
	/// True when the part was never electrified or more than five frames have passed since
	/// Electrify.
	/// </summary>
	public bool CanBeElectrified()
	{
		if(m_electrifiedFrames == -1 || m_electrifiedFrames > 5)
		{
			return true;
		}

		return false;
	}

	public void Electrify()
	{
		m_electrifiedFrames = 0;
	}
	
	/// <summary>
	/// Each step caches the position, counts down the wheel cooldown, and then runs burn, freeze,
	/// acid, shock and web in that order, before the destroyer-mode drag.
	/// </summary>
	void FixedUpdate () {

		GetRandomPosOnPart();

		m_position = m_rigidbody.position;
		
		if(m_currWheelDamageTime > 0)
		{
			m_currWheelDamageTime -= Time.fixedDeltaTime;
		}
		
		// While burning, the overlay alpha rises by 0.2 per second, so a single 3-second burn from
		// zero reaches about 0.6.
		if(m_inBurn)
		{
			if(m_inFreez)
			{
				// With the freeze branch below, a burning frozen part ages its freeze at three
				// times the normal rate; a 5-second freeze therefore lasts about 1.7 seconds.
				m_freezTime += Time.fixedDeltaTime * 2;
			}
			
			m_burnSpriteAlpha += Time.fixedDeltaTime/5;
			m_burnTime += Time.fixedDeltaTime;
			m_burnDamageTime += Time.fixedDeltaTime;
			
			if(m_burnSpriteAlpha > 1f)
			{
				m_burnSpriteAlpha = 1f;
			}
			
			if(m_burnDamageTime > BURN_DAMAGE_DELAY)
			{
				// Subtracting the delay rather than zeroing keeps leftover time, so ticks stay
				// every 0.25 seconds without drift.
				m_burnDamageTime -= BURN_DAMAGE_DELAY;
				m_ragdoll.DealDamage(m_type, BURN_DAMAGE, 16, new Vector2(0,1), false, null, 0);		
			}
			
			if(m_burnTime > MAX_BURN_TIME)
			{
				StopBurn();
			}
			
		}else{
			
			// Not burning: the overlay fades at 0.2 per second, but not below m_minBurn.
			m_burnSpriteAlpha -= Time.fixedDeltaTime/5;
			
			if(m_burnSpriteAlpha < m_minBurn)
			{
				m_burnSpriteAlpha = m_minBurn;
			}
		}

		//FREEZ
		if(m_inFreez)
		{
			m_freezTime += Time.fixedDeltaTime;

			// m_freezForce is the ice overlay alpha; it ramps up at 2 per second to 1 while frozen
			// and falls at the same rate afterwards.
			m_freezForce += Time.fixedDeltaTime * 2;
			
			
			m_freezDamageTime += Time.fixedDeltaTime;
			
			if(m_freezDamageTime > FREEZ_DAMAGE_DELAY)
			{
				m_freezDamageTime -= FREEZ_DAMAGE_DELAY;
				m_ragdoll.DealDamage(m_type, FREEZ_DAMAGE, 38, new Vector2(0,1), false, null, 0);		
			}
			
			if(m_freezTime > MAX_FREEZ_TIME)
			{
				StopFreez();
			}	
			
			if(m_freezForce > 1f)
			{
				m_freezForce = 1f;
			}

		}else{
		
			m_freezForce -= Time.fixedDeltaTime * 2;
			
			if(m_freezForce < 0f)
			{
				m_freezForce = 0f;
			}
		}


		//ACID
		
		if(m_inAcid)
		{
			m_acidTime += Time.fixedDeltaTime;
			m_acidDamageTime += Time.fixedDeltaTime;
			
			// The stop check comes before the tick, so the step that ends acid can still deal one
			// last tick.
			if(m_acidTime > MAX_ACID_TIME)
			{
				StopAcid();
			}
			
			if(m_acidDamageTime > ACID_DAMAGE_DELAY)
			{
				m_acidDamageTime -= ACID_DAMAGE_DELAY;
				m_ragdoll.DealDamage(m_type, ACID_DAMAGE, 37, new Vector2(0,1), false, null, 0);		
			}
		}else{
			
			// Once acid ends, the overlay fades by 1 per second; the alpha is written only while
			// the new value stays positive.
			float acidAlfa = m_acidSprite.color.a - Time.fixedDeltaTime;
			
			if(acidAlfa > 0f)
			{
				m_acidSprite.color = new Color(1f, 1f, 1f, acidAlfa);
			}
		}
		
		// Writes the ice colour only when the alpha has changed since the last step.
		if(_oldFreezAlpha != m_freezForce)
		{
			_oldFreezAlpha = m_freezForce;
			m_freezSprite.color = new Color(1f, 1f, 1f, m_freezForce);
		}
		
		SetBurnSpriteAlpha(m_burnSpriteAlpha);
		
		
		if(m_inShock)
		{
			m_shockTime += Time.fixedDeltaTime;
			m_shockDamageTime += Time.fixedDeltaTime;
			
			if(m_shockDamageTime > SHOCK_DAMAGE_DELAY)
			{
				// Subtracts 1, which equals SHOCK_DAMAGE_DELAY, so ticks keep their leftover time.
				m_shockDamageTime -= 1f;
				m_ragdoll.DealDamage(m_type, SHOCK_DAMAGE, 35, new Vector2(0,1), false, null, 0);		
			}
			
			if(m_shockTime > MAX_SHOCK_TIME)
			{
				StopShock();
				m_ragdoll.StopShock();
			}
		}

		//WEB
		if(m_inWeb)
		{
			// Web fades in at 4 alpha per second, so it is fully opaque after 0.25 seconds.
			if(m_webSprite.color.a < 1)
			{
				m_webSprite.color = new Color(m_webSprite.color.r, m_webSprite.color.g, m_webSprite.color.b, m_webSprite.color.a + Time.fixedDeltaTime * 4f);
			}

			m_currWebTime += Time.fixedDeltaTime;
			// Frame index is proportional to growth time. For example, with 4 frames at 0.6
			// seconds it gives frame 2; it is clamped to the last frame and only moves forward.
			int newFrame = (int)(m_currWebTime/MAX_WEB_TIME * m_webSprites.Count);

			if(newFrame >= m_webSprites.Count)
			{
				newFrame = m_webSprites.Count - 1;
			}

			if(newFrame > m_currentWebFrame)
			{
				m_currentWebFrame = newFrame;
				m_webSprite.sprite = m_webSprites[m_currentWebFrame];
			}
						
			// Past MAX_WEB_TIME the part counts as fully webbed, and Achievement161.AddPart is
			// called on every such step.
			if(m_currWebTime > MAX_WEB_TIME)
			{
				Achievement161.AddPart(this);

				// The hold timer runs unless fatality type 64 is active and its Spiderality does
				// not ask to hide the web.
				if(FatalityManager.currentFatalityType != 64
					|| (FatalityManager.currentFatalityType == 64 && Game.instance.fatalityManager.currentFatality.GetComponent<Spiderality>().needHideWeb))
				{
					// Inside FixedUpdate, Time.deltaTime returns the fixed step. The web releases
					// after 4 more seconds (5 minus 1 second of growth).
					m_currInWebTime += Time.deltaTime;

					if(m_currInWebTime > (MAX_IN_WEB_TIME - MAX_WEB_TIME))
					{
						m_inWeb = false;

						Achievement161.RemovePart(this);

						m_currWebTime = 0f;
					}
				}
			}
			
		}else{

			// Fades out at 4 alpha per second. Once the web is invisible, frame, timers and sprite
			// are reset a single time, guarded by the -1 frame marker.
			if(m_webSprite.color.a > 0f)
			{
				m_webSprite.color = new Color(m_webSprite.color.r, m_webSprite.color.g, m_webSprite.color.b, m_webSprite.color.a - Time.fixedDeltaTime * 4f);
			}else if(m_currentWebFrame != -1){
				
				m_currentWebFrame = -1;

				m_currWebTime = 0f;
				m_currInWebTime = 0f;

				m_webSprite.sprite = m_webSprites[0];
			}
		}
		
		UpadateDragInDestroerMode();
	}

	/// <summary>
	/// Returns a zero vector when there is no rigidbody; the cached Vector2 becomes a Vector3 with
	/// z set to 0.
	/// </summary>
	public Vector3 GetPosition()
	{
		if(m_rigidbody != null)
		{
			return m_position;
		}

		return new Vector3(0f, 0f, 0f);
	}
	
	/// <summary>
	/// Impulse mode changes the velocity at once by impulse divided by mass.
	/// </summary>
	public void SetImpuls(Vector2 _impuls)
	{
		if(m_rigidbody)
		{
			m_rigidbody.AddForce(_impuls, ForceMode2D.Impulse);
		}
	}

	public void ResetSpeed()
	{
		if(m_rigidbody)
		{
			m_rigidbody.velocity = new Vector2(0f, 0f);
		}
	}
	
	public bool isDead
	{
		get {
			return m_isDead;
		}
	}
	
	public Rigidbody2D rigidbody
	{
		get {
			return m_rigidbody;
		}
	}
	
	public List<RagdollPart> connectedPart {
		get {
			return m_connectedPart;
		}
	}

	/// <summary>
	/// A lower arm or leg counts as off the floor only when the wall collider it leaves has offset
	/// y exactly -6.3, the same test used on enter.
	/// </summary>
	void OnCollisionExit2D(Collision2D _collision)
	{
		if(_collision.gameObject.tag == "walls")
		{
			m_collisionWithWalls = false;

			if(m_type == T_LEG_L_1 || m_type == T_LEG_R_1 || m_type == T_ARM_L_1 || m_type == T_ARM_R_1)
			{
				if(_collision.collider.offset.y == -6.3f)
				{
					m_onFloor = false;
				}
			}
		}

		// Block contact is tracked only in game mode 4.
		if(GameMode.GetGameMode() != 4)
		{
			return;
		}
		
		bool isBlock = (_collision.gameObject.GetComponent<Block>() != null);

		if(isBlock)
		{
			m_collisionWithBlock = false;
		}
	}
	
	/// <summary>
	/// A hit can both mark block contact (mode 4) and take one of the tag branches. Saw and wall
	/// hits set calcVelocity, which plays a hit sound at the end.
	/// </summary>
	void OnCollisionEnter2D(Collision2D _collision)
	{
		bool calcVelocity = false;
		
		string _tag = _collision.gameObject.tag;
		
		if(GameMode.GetGameMode() == 4 && _collision.gameObject.GetComponent<Block>() != null)
		{
			m_collisionWithBlock = true;
			
			if(!m_isDead)
			{
				bool createWeb = TryCreateWebOnWall(_collision);
				
				if(createWeb)
				{
					Achievement209.Complete();
				}
			}
		}

		if(_tag == "bullet")
		{
			BulletStat stat = _collision.gameObject.GetComponent<BulletStat>();

			if(stat == null)
			{
				return;
			}
			
			// Clearing m_isActive makes each bullet damage at most one part.
			if(!stat.m_isActive)
			{
				return;
			}
			
			stat.m_isActive = false;
			
			// Pushes the part directly away from the bullet, scaled by the bullet's impulse; the
			// same vector is handed to DealDamage.
			Vector2 impulse = GetPosition() - _collision.gameObject.transform.position;
					
			impulse.Normalize();
			
			SetImpuls(impulse * stat.m_impulse);

			m_ragdoll.DealDamage(m_type, stat.m_damage, (int)stat.m_type, impulse * stat.m_impulse, false, null, 0);

		}else if(_tag == "saw"){

			if(!m_isDead)
				Achievement14.Stop();
			
			calcVelocity = true;
			
		}
		else if(_tag == "walls")
		{
			m_collisionWithWalls = true;

			// In hand mode, any living non-box part touching a wall ends the ragdoll's hook flight
			// and resets two achievement counters.
			if(GameMode.IsHandMode() && !isDead && !IsBoxPartType())
			{
				m_ragdoll.inHookFlight = false;

				Achievement266.Reset();
				Achievement320.Reset();
			}

			if(m_type == T_LEG_L_1 || m_type == T_LEG_R_1 || m_type == T_ARM_L_1 || m_type == T_ARM_R_1)
			{
				// The floor is identified by the collider offset y of -6.3. The tutorial advances
				// only on the transition onto the floor.
				if(_collision.collider.offset.y == -6.3f && !m_onFloor)
				{
					m_onFloor = true;

					if(GameMode.IsHandMode() && GameSave.GetArmoryTutorialProgress() == 1)
					{
						GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(2);
					}
				}
			}

			if(!m_isDead)
			{
				Achievement14.Stop();
			
				Achievement17.Reset();

				Achievement25.Stop();
				Achievement42.Reset();
				
				Achievement81.Stop();
				Achievement133.Reset();

				//WALL DAMAGE

				Vector3 velocity = new Vector3();

				if(m_rigidbody)
				{
					velocity = m_rigidbody.velocity;
				}
				
				float speed = velocity.magnitude;
				
				
				// Wall damage needs speed above 2.7. Blocks pass themselves and code 11; other
				// walls pass WallManager.fakeWall, moved to the contact collider's centre, with
				// code 36.
				if(speed > 2.7f)
				{	
					float wallDamage = 1.3f;
					
					if(WallManager.fakeWall != null)
					{
						WallManager.fakeWall.transform.position = _collision.collider.bounds.center;
					}
					
					if(_collision.gameObject.GetComponent<Block>() != null)
					{
						m_ragdoll.DealDamage(m_type, wallDamage, 11, new Vector2(0,1), false, _collision.gameObject, 0);
					}else{
						m_ragdoll.DealDamage(m_type, wallDamage, 36, new Vector2(0,1), false, WallManager.fakeWall, 0);
					}

					Game.instance.decalManager.SpawnAllBlood(this, transform.position, velocity, 1, true, true);
				}
				
				
				
				calcVelocity = true;


				if(speed > 2.5f)
				{
					if(m_inFreez)
					{
						m_ragdoll.CreateIceSpark(transform.position);
					}
				}

				TryCreateWebOnWall(_collision);
			}
			
		}

		if(calcVelocity && m_rigidbody)
		{
			float speed = m_rigidbody.velocity.magnitude;
			
			// Volume grows linearly with speed and is full at 3 or more; for example, speed 1.5
			// gives 0.5. Box parts play through their own child audio source.
			float volume = Mathf.Clamp(speed/3f, 0f, 1f);

			AudioSource partAudioSource = null;

			if(IsBoxPartType())
			{
				partAudioSource = transform.Find("audioSource").GetComponent<AudioSource>();
			}

			m_ragdoll.PlaySoundHitOfWall(IsFrozen(), volume, partAudioSource);
		}
	}

	/// <summary>
	/// Needs a web that is not yet attached and both the first contact point and the ragdoll
	/// position inside the centre area. The web is rotated by the angle from +x to the contact
	/// normal, and the collision must report at least one contact.
	/// </summary>
	bool TryCreateWebOnWall(Collision2D _collision)
	{
		if(m_inWeb && !m_connectedToWallByWeb)
		{

			if(Game.instance.IsInCenterArea(_collision.GetContact(0).point) && Game.instance.IsInCenterArea(m_ragdoll.GetPos()))
			{
				float angle = HandyFunctions.AngleBetweenVector(new Vector2(1f, 0f), _collision.GetContact(0).normal);

				GameObject webOnWall = m_ragdoll.CreateWebOnWall(_collision.GetContact(0).point, angle);
				webOnWall.GetComponent<WebOnWall>().Init(this);

				Debug.Log("Create web");

				return true;
			}
		}

		return false;
	}

	private void SetDamegedSprite()
	{
	}

	/// <summary>
	/// Blood plays only on the first death unless forceParticles is set, but the ragdoll is told on
	/// every call. The three body pieces keep their joint; every other part disables its hinge and
	/// so detaches.
	/// </summary>
	public void SetDead(int weaponType, bool forceParticles = false)
	{
		if(!m_isDead || forceParticles)
		{
			m_blood.gameObject.GetComponent<ParticleBloodSwitcher>().ChangeColor();
			
			m_blood.Play();
		}

		m_isDead = true;
	
		m_ragdoll.SetAsDead(this);
		
		if(m_type == T_HEAD)
		{
			// These weapon codes on a head kill advance Achievement22 and unlock the Robot skin.
			if(weaponType == 9
				|| weaponType == 26
				|| weaponType == 17
				|| weaponType == 10
				|| weaponType == 12)
			{
				Achievement22.Progress();

				SkinManager.instance.OpenSkin(SkinEnum.Robot);
			}
			SoundManager.UnderwaterEffect(false);

			m_airFX.Stop();
		}

		if(m_type != T_BODY_0 && m_type != T_BODY_1 && m_type != T_BODY_2)
		{
			DestroyJoint();
		}
		
		// Outside fatality and zero-G, the dead part falls freely with normal gravity and no drag.
		if(Game.state != "fatality" && !m_ragdoll.GetInZeroG())
		{
			if(m_rigidbody)
			{
				m_rigidbody.drag = 0;
				m_rigidbody.gravityScale = 1;
			}	
		}
	}

	public void WaterAirFX(bool flag)
	{
		if(m_airFX)
		{
			if(flag)
			{
				m_airFX.Play();
			}else{
				m_airFX.Stop();
			}
		}
	}

	/// <summary>
	/// Disables the hinge rather than destroying it, so the component stays on the object.
	/// </summary>
	public void DestroyJoint()
	{
		if(gameObject.GetComponent<HingeJoint2D>())
		{
			gameObject.GetComponent<HingeJoint2D>().enabled = false;
		}
	}

	public int GetPartType()
	{
		return m_type;
	}

	public bool IsBoxPartType()
	{
		return m_type == T_BOX_1 || m_type == T_BOX_2 || m_type == T_BOX_3 || m_type == T_BOX_4;
	}

	/// <summary>
	/// Fraction of the elemental bucket still free; for example, 60 of 150 gives 0.6. It returns 1
	/// before any box damage.
	/// </summary>
	public float GetHMBox4ElementalDamagePrc()
	{
		if(damagesByType.Count > 0)
		{
			return 1f - damagesByType[0] / m_maxDamageForBox;
		}else{
			return 1f;
		}
	}

	public float GetHMBox4ExplotionDamage()
	{
		if(damagesByType.Count > 0)
		{
			return 1f - damagesByType[1] / m_maxDamageForBox;
		}else{
			return 1f;
		}
	}
	
	public float GetHMBox4MeleeDamage()
	{
		if(damagesByType.Count > 0)
		{
			return 1f - damagesByType[2] / m_maxDamageForBox;
		}else{
			return 1f;
		}
	}
	
	public float GetHMBox4FiregunDamage()
	{
		if(damagesByType.Count > 0)
		{
			return 1f - damagesByType[3] / m_maxDamageForBox;
		}else{
			return 1f;
		}
	}

	/// <summary>
	/// Four buckets in getter order: elemental, explosion, melee, firegun. Each is capped at
	/// m_maxDamageForBox and is used only for T_BOX_4.
	/// </summary>
	private List<float> damagesByType = new List<float>();
	private float m_maxDamageForBox = 150f;

	/// <summary>
	/// Returns the part of the damage that fits in the weapon's bucket. For example, a bucket at
	/// 140 with 25 incoming returns 10 and fills to 150, and later hits in that bucket return 0.
	/// Weapon codes not listed also return 0.
	/// </summary>
	private float UpdateDamageTypes(float _damage, int weaponType)
	{
		if(damagesByType.Count == 0)
		{
			damagesByType.Add(0f);
			damagesByType.Add(0f);
			damagesByType.Add(0f);
			damagesByType.Add(0f);
		}

		float difference = 0;
		int currDamageElementId = -1;
		
		switch (weaponType)
		{
		case 13:
		case 16:
		case 23:
		case 54:
		case 55:
		case 37:
			currDamageElementId = 0;
			break;

		case 15:
		case 18:
		case 30:
		case 0:
			currDamageElementId = 1;
			break;

		case 10:
		case 12:
		case 17:
		case 24:
		case 26:
		case 42:
		case 43:
		case 50:
		case 61:
			currDamageElementId = 2;
			break;

		case 19:
		case 5:
			currDamageElementId = 3;
			break;
		}

		if(currDamageElementId != -1)
		{
			difference = _damage;

			if(difference + damagesByType[currDamageElementId] > m_maxDamageForBox)
			{
				difference = m_maxDamageForBox - damagesByType[currDamageElementId];
			}

			damagesByType[currDamageElementId] += difference;
		}

		return difference;
	}

	/// <summary>
	/// Zeroes the buckets but keeps their four entries, unlike ResetDamageLevel, which clears them.
	/// </summary>
	public void ResetDamgeTypes()
	{
		for(int i = 0; i < damagesByType.Count; i++)
		{
			damagesByType[i] = 0;
		}
	}

	/// <summary>
	/// Ignored once the part is dead. Box 4 takes only the share its damage bucket accepts, and
	/// returns when that share is 0.
	/// </summary>
	public void TakeDamage(float _damage, int weaponType, Vector2 impulse, GameObject weap)
	{
		if(m_isDead)
		{
			return;
		}

		if(m_type == T_BOX_4)
		{
			_damage = UpdateDamageTypes(_damage, weaponType);

			if(_damage == 0f)
			{
				return;
			}
		}

		m_realHealth -= _damage;
		m_lastDamageType = weaponType;

		SetDamegedSprite();

		if(m_realHealth <= 0f)
		{
			// Trims the reported damage to what health was left; for example, 10 health with 25
			// damage gives -15, so the reported damage becomes 10.
			_damage += m_realHealth;
			
			m_realHealth = 0f;

			bool isDead = true;

			// The first body piece does not die unless the ragdoll has only three parts left,
			// which triggers the fatality; otherwise it is held at 1 health.
			if(m_type == RagdollPart.T_BODY_0)
			{
				if(m_ragdoll.Only3PartsLeft())
				{
					m_ragdoll.TurnOnFatality(weaponType, weap);
				}else{
					m_realHealth = 1f;

					isDead = false;
				}
			}

			if(m_inFreez)
			{
				Achievement115.Progress();

				if(GameMode.IsHandMode() && weaponType != 55 && !IsBoxPartType())
				{
					Achievement288.Progress();
				}
			}

			if(m_inAcid)
			{
				Achievement95.Progress();
			}

			if(weaponType == 39 && m_type == RagdollPart.T_HEAD)
			{
				Achievement142.Progress();
			}

			if(m_hooked)
			{
				Achievement146.Complete();
			}

			if(m_goblinsCount > 0)
			{
				Achievement186.Complete();
			}

			if(isDead)
			{
				SetDead(weaponType);
			}
			
			if(weaponType == 54 || weaponType == 55)
			{
				Achievement192.Progress();
			}
			
			if(weaponType == 43)
			{
				Achievement219.Progress();
			}
			
			if(weaponType == 53)
			{
				Achievement189.Complete();
			}
			
			if(GameMode.IsHandMode())
			{
				bool isBoxPart = IsBoxPartType();
				
				if (m_waterFishesCount > 0 && !isBoxPart)
				{
					Achievement253.Progress();
				}

				if(weaponType == 24 && !isBoxPart)
				{
					Achievement232.Complete();
				}else if(weaponType == 19
				         && m_ragdoll.onWheel
				         && !isBoxPart)
				{
					Achievement236.Complete();	
				}else if(weaponType == 43){
					if(!IsBoxPartType())
					{
						Achievement241.Complete();
					}

					if(!IsBoxPartType())
					{
						Achievement242.Progress();
					}
				}

				if((m_ragdoll.isOnHook || m_ragdoll.isOnMovingHook) && !isBoxPart)
				{
					Achievement304.Complete();
				}

				if(weaponType == 10 && !isBoxPart)
				{
					Achievement315.Complete();
				}

				if(transform.localScale.x > 1f && !isBoxPart)
				{
					Achievement312.Progress();
				}

				if(m_ragdoll.isOnStake && weaponType == 15 && !isBoxPart)
				{
					Achievement303.Progress();
				}

				if(weaponType == 17 && m_type == RagdollPart.T_HEAD)
				{
					Achievement321.Complete();
				}

				if(!isBoxPart && m_baloonsCount > 0)
				{
					Achievement261.Complete();
				}
			}
		}
		
		// Syncs the displayed health only now, after the kill logic has settled m_realHealth.
		m_health = m_realHealth;
		
		m_guiManager.AddDamageStreak(_damage, weaponType);

		if(m_ragdoll.IsInBlackhole())
		{
			Achievement45.Progress(_damage);
		}
	
		if(m_ragdoll.IsFrozen())
		{
			Achievement114.Progress(_damage);
		}

		Achievement121.Progress(_damage);
		Achievement122.Progress(_damage);
		Achievement123.Progress(_damage);
		Achievement124.Progress(_damage);
		Achievement125.Progress(_damage);
		Achievement126.Progress(_damage);
		Achievement127.Progress(_damage);

		m_ragdoll.WaterPoolIncDamage(_damage);

		if(m_ragdoll.isOnHook)
		{
			Achievement54.Progress(_damage);
			
			if(weaponType == 46)
			{
				Achievement168.Progress(_damage);
			}
		}

		if(m_ragdoll.isOnMovingHook)
		{
			Achievement151.Progress(_damage);
		}

		//Achievement 162
		if(m_ragdoll.inWebOnRoof > 0)
		{
			Achievement162.Progress(_damage);
		}

		m_baseGUI.OnWeaponAttack(weaponType, weap);
				
		if(weaponType == 43)
		{
			// Expects weap to be non-null for weapon code 43.
			m_Axe axe = weap.GetComponent<m_Axe>();
			if(axe && axe.broken)
			{
				Achievement220.Progress(_damage);
			}
			
			Achievement228.Progress(_damage);
		}
				
		if(weaponType == 56)
		{
			Achievement180.Progress(_damage);
		}
		
		if(weaponType == 54)
		{
			Achievement204.AddFire(_damage);
		}
		
		if(weaponType == 55){
			Achievement204.AddIce(_damage);
		}
		
		if(weaponType == 69)
		{
			Achievement204.AddLightning(_damage);
		}

		if(GameMode.IsHandMode() && !IsBoxPartType())
		{
			if(m_ragdoll.IsInWater())
			{
				Achievement256.Progress(_damage);
			}

			if(weaponType == 19 && m_ragdoll.currentScale < 1f)
			{
				Achievement235.Progress(_damage);
			}else if(weaponType == 43)
			{
				Achievement238.Progress(_damage);

				Achievement243.Progress(_damage);
			}else if(weaponType == 30)
			{
				Achievement248.Progress(_damage);
			}else if(weaponType == 21)
			{
				Achievement252.Progress(_damage);
			}else if(weaponType == 32)
			{
				Achievement268.Progress(_damage);
				Achievement271.Progress(_damage);
			}else if(weaponType == 54 || weaponType == 16)
			{
				if(m_ragdoll.GetInZeroG())
				{
					Achievement284.Progress(_damage);
				}
			}else if(weaponType == 13 && !m_ragdoll.HaveCollisionWithWalls())
			{
				Achievement292.Progress();
			}
			else if(weaponType == 50)
			{
				Achievement276.Progress(_damage);
			}

			if(weaponType == 15 && m_ragdoll.isOnRocket)
			{
				Achievement299.Progress(_damage);
			}

			if(m_ragdoll.onWheel)
			{
				if(weaponType == 15 || weaponType == 30 || weaponType == 18)
				{
					Achievement316.ProgressExp(_damage);
				}else if(weaponType == 54 || weaponType == 55 ||
					weaponType == 31 || weaponType == 13 ||
					weaponType == 16 || weaponType == 38 ||
					weaponType == 37 || weaponType == 35)
				{
					Achievement316.ProgressElem(_damage);
				}else if(weaponType == 19)
				{
					Achievement316.ProgressShotgun(_damage);
				}else if(weaponType == 43)
				{
					Achievement316.ProgressAxe(_damage);
				}
			}

			if(!m_ragdoll.HaveCollisionWithWalls() && m_ragdoll.IsOnBaloon())
			{
				Achievement266.Progress(_damage);
			}

			if(m_ragdoll.IsInBlackhole())
			{
				Achievement274.Progress(_damage);
			}

			if(weaponType == 15)
			{
				Achievement281.ProgressRockets(weap);
			}else if(weaponType == 30)
			{
				Achievement281.ProgressBombs(weap);
			}else if(weaponType == 18)
			{
				Achievement281.ProgressBarrels(weap);
			}

			if(weaponType == 54 || weaponType == 16)
			{
				Achievement293.ProgressFire(_damage);
			}else if(weaponType == 55 || weaponType == 38)
			{
				Achievement293.ProgressIce(_damage);
			}else if(weaponType == 13 || weaponType == 35)
			{
				Achievement293.ProgressLightning(_damage);
			}

			if(weaponType == 23)
			{
				Achievement319.Progress(_damage);
			}
		}
				
		switch (weaponType)
		{
		case 31:

			StartAcid(0);
		
			break;
			
		case 19:
		case 67:
		case 5:
		
			if(weaponType == 5)
			{
				Achievement13.Progress(_damage);
			}
			
			m_bulletsDamage += _damage;
			
			// The two checks run in sequence, so one large hit can raise the level from 0 to 2.
			// For example, with max 100, 25 damage passes both 5 and 20.
			if(m_bulletsDamage > m_maxHealth * 0.05f && m_bulletsLevel == 0)
			{
				m_bulletsLevel = 1;
				m_bulletsAnim.SetInteger("bullets", m_bulletsLevel);
			}
			
			if(m_bulletsDamage > m_maxHealth * 0.2f && m_bulletsLevel == 1)
			{
				m_bulletsLevel = 2;
				m_bulletsAnim.SetInteger("bullets", m_bulletsLevel);
			}
			
			if(weaponType == 67)
			{
				Achievement172.Progress(_damage);
			}
			break;
			
		case 21:
		case 48:
		case 50:
		case 56:
		case 70:
		case 9:
		case 10:
		case 43:
			
			m_bladesDamage += _damage;
			
			if(m_bladesDamage > m_maxHealth * 0.05f && m_bladesLevel == 0)
			{
				m_bladesLevel = 1;
				m_bladesAnim.SetInteger("blades", m_bladesLevel);
			}
			
			if(m_bladesDamage > m_maxHealth * 0.2f && m_bladesLevel == 1)
			{
				m_bladesLevel = 2;
				m_bladesAnim.SetInteger("blades", m_bladesLevel);
			}

			if(weaponType == 50)
			{
				Achievement184.Progress(_damage);
			}
			break;
			
		case 25:

			StartBurn(2.4f);

			break;

		case 14:

			if(m_ragdoll.IsOnSpikes())
			{
				Achievement37.Progress(_damage);
			}

			Achievement38.Progress(_damage);

			Firegun gun = null;

			if(weap != null)
			{
				gun = weap.GetComponent<Firegun>();
			}

			// No weapon or a level-2 firegun gives a full 3-second burn; other levels give 0.3
			// seconds.
			if(gun == null || gun.GetLevel() == 2)
			{
				StartBurn(0);
			}else{
				StartBurn(2.7f);
			}

			break;

		case 27:
			
			if(weap != null)
			{
				Blackhole blackhole = weap.GetComponent<Blackhole>();
				
				if(blackhole != null && blackhole.GetLevel() == 2)
				{
					StartBurn(2.4f);
				}
			}
			
			break;

		case 23:

			Achievement79.Progress(_damage);

			StartBurn(2.7f);

			break;

		case 28:
		case 34:

			StartBurn(2.7f);

			break;
			
		 case 13:
		 	
			// Box parts are never shocked by this weapon code.
			if(IsBoxPartType())
			{
				break;
			}
			
			if(weap)
			{
				Tesla tesla = weap.GetComponent<Tesla>();
				
				if(tesla.GetLevel() == 2)
				{
					m_ragdoll.StartShock(0f);
				}else{
					// Passes MAX_SHOCK_TIME minus MIN_SHOCK_TIME, which is 2.
					m_ragdoll.StartShock(MAX_SHOCK_TIME - MIN_SHOCK_TIME);
				}
			}else{
				m_ragdoll.StartShock(0f);
			}
			
			Achievement55.Progress();
			
			if(m_ragdoll.GetInWaterParts() > 0)
			{
				Achievement53.Progress(_damage);
			}
			
		 	break;
		 	
		 case 69:

			m_ragdoll.StartShock(0f);
			
			if(transform.localScale.x < 1f)
			{
				Achievement202.Progress(_damage);
			}

		 	break;
		 	
		 case 33:
			
			icegun gun2 = null;
			
			if(weap != null)
			{
				gun2 = weap.GetComponent<icegun>();
			}
			
			// No weapon or a level-2 ice gun passes 0; other levels pass 4.9.
			if(gun2 == null || gun2.GetLevel() == 2)
			{	
				m_ragdoll.FreezAllParts(0f);
			}else{
				m_ragdoll.FreezAllParts(4.9f);
			}

			if(m_ragdoll.GetInGravityGun())
			{
				Achievement58.Start();
			}
		 	
		 	break;
		
		 case 55:

			m_ragdoll.FreezAllParts(0f, IsBoxPartType());
			
		 	break;
		 	
		 case 54:
		 	
		 	StartBurn(0f);
		 	
		 	break;
		 	
		 case 65:
		 
		 	m_hayDamage += _damage;
			
			// Three thresholds, at 5, 10 and 20 percent of max health, checked in sequence like
			// the bullet levels.
			if(m_hayDamage > m_maxHealth * 0.05f && m_hayLvl == 0)
			{
				m_hayLvl = 1;
				m_hayAnim.SetInteger("lvl", m_hayLvl);
			}
			
			if(m_hayDamage > m_maxHealth * 0.1f && m_hayLvl == 1)
			{
				m_hayLvl = 2;
				m_hayAnim.SetInteger("lvl", m_hayLvl);
			}
			
			if(m_hayDamage > m_maxHealth * 0.2f && m_hayLvl == 2)
			{
				m_hayLvl = 3;
				m_hayAnim.SetInteger("lvl", m_hayLvl);
			}

			Achievement176.Progress(_damage);
			Achievement177.Progress(m_ragdoll.GetMaxHayPrcOnParts());

		 	break;
		 	
		 case 39:
		 	
		 	Achievement140.Progress(_damage);
		 	
		 	break;
		 	
		 case 64:
		 	
		 	Achievement160.Progress(_damage);
		 	
		 	break;
		 
		 case 66:
		 	
		 	Achievement166.Progress(_damage);
		 	
		 	break;
		 
		 case 53:
		 	if(m_ragdoll.onWheel)
		 	{
		 		Achievement188.Progress(_damage);
		 	}
		 	break;
		}

		// Only non-box parts add to the ragdoll's per-update damage, and the wound level is
		// refreshed last, from the synced m_health.
		if(!IsBoxPartType()) {
			m_ragdoll.IncDamageOnThisUpdate(_damage);
		}
		UpdateDamageLevel();
	}

	/// <summary>
	/// In game mode 3, drag is proportional to speed while the part moves upward (speed 10 gives
	/// drag 0.2) and is zero while falling.
	/// </summary>
	void UpadateDragInDestroerMode()
	{
		if(GameMode.GetGameMode() == 3)
		{
			if(m_rigidbody)
			{
				if(m_rigidbody.velocity.y > 0f)
				{
					m_rigidbody.drag = m_rigidbody.velocity.magnitude / 50f;
				}else{
					m_rigidbody.drag = 0f;
				}
			}
			
		}
	}

	public void StopRagdoll()
	{
		m_ragdoll.Stop();
	}

	public void SetBurnSpriteAlpha(float val)
	{
		// Skips the assignment when the alpha is unchanged, since FixedUpdate calls this every
		// step.
		if(m_burnSprite.color.a == val)
		{
			return;
		}

		m_burnSprite.color = new Color(m_burnSprite.color.r, m_burnSprite.color.g, m_burnSprite.color.b, val);
	}

	public void FixX()
	{
		if(m_rigidbody)
		{
			m_rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX;
		}
	}
	
	public void FreezPos()
	{
		// Fetches the rigidbody again so this works before Start. Each of these methods replaces
		// all constraints instead of combining them.
		m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
		
		m_rigidbody.constraints = RigidbodyConstraints2D.FreezePosition;
	}
	
	public void FreezRotation(){
		
		m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
		
		m_rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
	}
	
	public void FreezAll()
	{
		m_rigidbody = gameObject.GetComponent<Rigidbody2D>();
		
		m_rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
	}
	
	public void UnfreezPos()
	{
		if(m_rigidbody)
		{
			m_rigidbody.constraints = RigidbodyConstraints2D.None;
		}
	}

	public void EnterWater()
	{
		m_ragdoll.PartEnterWater();
	}

	public void ExitWater()
	{
		m_ragdoll.PartExitWater();
	}
	
	public void SetGravityScale(float scale)
	{
		if(m_rigidbody)
		{
			m_rigidbody.gravityScale = scale;
		}
	}
	
	public void SetDrag(float drag)
	{
		if(m_rigidbody)
		{
			m_rigidbody.drag = drag;
		}
	}

	public void HideSprite()
	{
		// Checks for each component, whereas ShowSprite assumes both exist.
		if (gameObject.GetComponent<Animator>() != null)
		{
			gameObject.GetComponent<Animator>().enabled = false;
		}

		if (gameObject.GetComponent<SpriteRenderer>() != null)
		{
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	public void ShowSprite()
	{
		gameObject.GetComponent<Animator>().enabled = true;
		gameObject.GetComponent<SpriteRenderer>().enabled = true;
	}

	/// <summary>
	/// Only the levels reset; accumulated bullet and blade damage remains, so the next qualifying
	/// hit raises the levels again.
	/// </summary>
	public void ResetBulletAndBladeBamageLvl()
	{
		m_bulletsLevel = 0;
		m_bladesLevel = 0;
		
		m_bulletsAnim.SetInteger("bullets", m_bulletsLevel);
		m_bladesAnim.SetInteger("blades", m_bladesLevel);
	}

	/// <summary>
	/// Destroys every Joint2D except the one saved in Start.
	/// </summary>
	public void RemoveNotBaseJoint()
	{
		Joint2D[] joints = this.GetComponents<Joint2D>();
		for(int k = 0; k < joints.Length; ++k)
		{
			if(joints[k] != m_baseJoint)
			{
				Destroy(joints[k]);
			}
		}
	}

	public Ragdoll GetRagdoll()
	{
		return m_ragdoll;
	}

	public bool IsInBurn()
	{
		return m_inBurn;
	}

	public bool IsFrozen()
	{
		return m_inFreez;
	}

	public bool IsInPoison()
	{
		return m_inAcid;
	}

	public void PlayAcidSound()
	{
		m_ragdoll.PlayAcidSound();
	}

	public int damageLvl
	{
		get {
			return m_damageLvl;
		}
	}

	public int bulletDamageLvl
	{
		get {
			return m_bulletsLevel;
		}
	}
	
	public int bladeDamageLvl
	{
		get {
			return m_bladesLevel;
		}
	}

	public bool inShock
	{
		get {
			return m_inShock;
		}
	}

	/// <summary>
	/// Strictly below zero, so the initial 0 returns false. After ResetWheelDamageTime it turns
	/// true about 0.2 seconds later, once the countdown passes zero.
	/// </summary>
	public bool CanTakeWheelDamage()
	{
		return m_currWheelDamageTime < 0;
	}

	public void ResetWheelDamageTime()
	{
		m_currWheelDamageTime = m_maxWheelDamageTime;
	}

	/// <summary>
	/// Picks a local offset within 0.8 of the collider's half-size; for example, a bounds width of
	/// 2 gives x in the range -0.8 to 0.8. The offset is then turned into a world point.
	/// </summary>
	public Vector3 GetRandomPosOnPart()
	{
		Vector3 size = m_collider.bounds.size;

		Vector3 randomPos = new Vector3();

		float k = FREEZ_DAMAGE_DELAY;

		randomPos.x = Random.Range(-size.x/2 * k, size.x/2 * k);
		randomPos.y = Random.Range(-size.y/2 * k, size.y/2 * k);

		randomPos = transform.TransformPoint(randomPos);

		return randomPos;
	}

	public void TeleportBalloon(Vector3 targetPos)
	{
		List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj(gameObject);

		// All balloon positions are cached before any balloon is teleported.
		balloons.ForEach(x => x.CachePosition());
		balloons.ForEach(x => x.TeleportationoOnObject(targetPos));
	}

	public bool inFullWeb
	{
		get {
			return m_currWebTime >= MAX_WEB_TIME;
		}
	}

	public bool connectedToWallByWeb
	{
		get {
			return m_connectedToWallByWeb;
		}

		set {
			m_connectedToWallByWeb = value;
		}
	}

	/// <summary>
	/// Only one voodoo effect plays at a time; each start stops the other.
	/// </summary>
	public void StartVoodooBigFX()
	{
		m_voodooSmall.Stop();
		m_voodooBig.Play();
		
		m_inScale = true;
	}

	public void StartVoodooSmallFX()
	{
		m_voodooBig.Stop();
		m_voodooSmall.Play();
		
		m_inScale = true;
	}

	public void StopVoodooFX()
	{
		m_voodooBig.Stop();
		m_voodooSmall.Stop();
		
		m_inScale = false;
	}

	/// <summary>
	/// Marks the web as fully grown at once and restarts the hold timer, so the full 4-second hold
	/// runs again.
	/// </summary>
	public void ResetTimeInWeb()
	{
		m_currWebTime = MAX_WEB_TIME;
		m_currInWebTime = 0;
	}

	public bool onSpear
	{
		get {
			return m_onSpear > 0;
		}
	}

	/// <summary>
	/// No lower bound; calls must stay paired with DecOnSpear so the counter is not left below
	/// zero.
	/// </summary>
	public void IncOnSpear()
	{
		m_onSpear++;
	}

	public void DecOnSpear()
	{
		m_onSpear--;
	}

	public bool hooked
	{
		get {
			return m_hooked;
		}
		
		set {
			m_hooked = value;
		}
	}

	public void IncGoblins()
	{
		m_goblinsCount++;
	}

	public void DecGoblins()
	{
		m_goblinsCount--;
	}
	
	public int goblinsCount
	{
		get {
			return m_goblinsCount;
		}
	}

	public bool inWeb
	{
		get {
			return m_inWeb;
		}

		set {
			m_inWeb = value;
		}
	}

	public GameObject outlineObj
	{
		get {
			return m_outlineObj;
		}
	}

	public int hayLvl
	{
		get {
			return m_hayLvl;
		}
	}

	public int lastDamageType
	{
		get {
			return m_lastDamageType;
		}
	}

	public bool collisionWithBlock
	{
		get {
			return m_collisionWithBlock;
		}
	}


	public bool onFloor
	{
		get {
			return m_onFloor;
		}
	}

	private float _oldAcidAlpha = -1;
	private float _oldFreezAlpha = -1;

	public void SetRagdoll(Ragdoll ragdoll)
	{
		m_ragdoll = ragdoll;
	}

	public bool collisionWithWalls
	{
		get {
			return m_collisionWithWalls;
		}
	}

	public void IncWaterFishes()
	{
		m_waterFishesCount++;
	}

	/// <summary>
	/// Read in TakeDamage on a hand-mode kill of a non-box part.
	/// </summary>
	public int baloonsCount
	{
		get {
			return m_baloonsCount;
		}
		
		set {
			m_baloonsCount = value;
		}
	}
}
