/*
 * A placeable mine that explodes when a living ragdoll part tagged Player enters its trigger
 * during play, applying area damage and impulse, spawning pooled explosion effects, decals and
 * sound, and advancing achievements. Placement 5 switches to the center variant: on contact it
 * parents itself to the touched body after m_timeToStick, then explodes after m_timeToSBoom. Other
 * placements call Attack at once. Update drives three frame timers (stick, boom, hide) and,
 * outside play, keeps the visual variant in sync with the placement. PlayMode snapshots position,
 * rotation and scale, and BuildingMode restores them and re-shows the mine visual that was hidden
 * by the explosion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mine : BaseWeapon
{
    public float m_impulseRadius = 3f;
	[Space(20)]
	[SerializeField]
	private GameObject m_boomWallPref;
	[SerializeField]
	private GameObject m_bommPref;
	/// <summary>
	/// Seconds after an explosion before UpdateHide deactivates the whole object.
	/// </summary>
	private float m_timeToHide = 2f;
	/// <summary>
	/// Seconds between a center mine being scheduled to stick and Boom firing.
	/// </summary>
	private float m_timeToSBoom = 1f;

	[Space(20)]
	public float m_impul;

	/// <summary>
	/// Position captured in PlayMode and restored in BuildingMode, together with m_angle and
	/// m_scale.
	/// </summary>
	private Vector3 m_position = new Vector3();

	private Vector3 m_angle = new Vector3();

	private bool m_worked;
	private bool m_needHide;
	private float m_currTimeToHide;
	private GameObject m_boom;

	private bool m_needBoom;
	private float m_curTimeToBoom;

	private Animator m_buttonAnim;
	private bool m_following;

	private bool m_stuck;

	private bool m_needStick;
	/// <summary>
	/// Parenting is deferred to UpdateSteak rather than done inside OnTriggerEnter2D; it happens on
	/// the first frame whose accumulated deltaTime reaches this value.
	/// </summary>
	private float m_timeToStick = 0.01f;
	private float m_curTimeToStick;
	private GameObject m_bodyToStick;

	/// <summary>
	/// Visual child chosen by SetInCenter (mineCenter or mine_holder); Attack hides it, and Hide or
	/// ResetHide shows it again.
	/// </summary>
	private GameObject m_currentMine;

	/// <summary>
	/// Starts at -1 so the first non-zero placement seen by UpdatePlacement always triggers
	/// SetInCenter.
	/// </summary>
	private int m_prevPlacement = -1;

	private int m_skipUpdates = 20;

	private Vector3 m_scale = Vector3.zero;

	/// <summary>
	/// Set by Place at tutorial stage 3 when the mine lies outside the x range -0.5 to 0.5.
	/// </summary>
	private bool m_inTutorInRightPlase = false;

	private void Awake()
	{
	}

	protected override void Start()
	{
		base.Start();
		// Registered here and removed in OnDestroy.
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	/// <summary>
	/// Level 1 keeps the current placement mode, levels 2 and 3 pass 6 and 15, and any other level
	/// changes nothing but zone visibility.
	/// </summary>
	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch (m_lvl)
		{
			case 1:
				break;
			case 2:
				m_gridElement.SetMyPlacementMode(6);
				break;
			case 3:
				m_gridElement.SetMyPlacementMode(15);
				break;
		}
			
		m_grid.SetZonesVisible(true, false);
	}

	private void LateUpdate()
	{
		
	}

	/// <summary>
	/// The timers and placement sync run in every state. The follow glow is updated only outside
	/// build, changes only when m_isInFollowRadius flips, and stops once the mine has worked.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		UpdateHide();
		UpdateSteak();
		UpdateBoom();
		UpdatePlacement();
		if (Game.state == "build")
		{
			return;
		}
		if (m_buttonAnim && !m_worked)
		{
			if (m_isInFollowRadius)
			{
				if (!m_following)
				{
					m_buttonAnim.SetBool("follow", true);
					m_following = true;
				}
			}
			else if (m_following)
			{
				m_buttonAnim.SetBool("follow", false);
				m_following = false;
			}
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	protected void OnShot()
	{
		// The blast is centered on the radius renderer, whose local offset SetInCenter sets per
		// variant, rather than on the mine transform.
		Functions.ExplotionDamageAndImpulse(m_ragdoll, m_radiusRenderer.transform.position, m_impulseRadius, m_impul, m_damage, m_gridElement.GetWeaponType(), null);
		if (m_ragdoll.isOnHook)
		{
			Achievement145.Progress();
		}
		Achievement216.Progress();
		Achievement15.Progress();
		Achievement2.MineExploded();
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		Shot(_part, distance, true);
		OnShot();
		// The object stays active with only its visual hidden, so UpdateHide can keep counting;
		// after m_timeToHide (2 s) Hide swaps this around.
		m_currentMine.SetActive(false);
		m_needHide = true;
		Game.instance.decalManager.SpawnExplotionDecal(cachedTransform.position, 0.5f);
		Vector3 rhs = new Vector3(1f, 0f, 0f);
		rhs = cachedTransform.TransformVector(rhs);
		Game.instance.decalManager.SpawnAllBlood(_part, _part.transform.position, rhs, 1f, true, true);
		Achievement3.Progress();
		Achievement227.Progress();
		// Blocks further contact attacks and the follow-glow toggling until BuildingMode clears
		// it.
		m_worked = true;
		if (!GameSave.IsSteamAchievementOpened(0))
		{
			GameSave.OpenSteamAchievement(0, 0, 0, true, true);
		}
		if (m_ragdoll.isDead())
		{
			// Sets the shared timeout far above the threshold so the next stuck mine passes the
			// check; for example 0.1 × 100 = 10, or 20 once a stuck mine has set TIMEOUT_EXPLOSION
			// to 0.2.
			Game.m_timeoutLastMineExplosion = TIMEOUT_EXPLOSION * 100;
		}
		bool flag = false;
		if (m_stuck)
		{
			// Static value, so this changes the threshold for every mine. A center effect and
			// sound are produced only when the shared Game timeout exceeds it, and resetting that
			// timeout to 0 makes the next stuck mine wait until it climbs past the threshold
			// again.
			TIMEOUT_EXPLOSION = 0.2f;
			if (Game.m_timeoutLastMineExplosion > TIMEOUT_EXPLOSION)
			{
				m_boom = PoolManager.instance.mineCenterExplosionPool.GetObject();
				StartCoroutine(ReturnExplosionToPool(m_boom.GetComponent<ParticleSystem>().main.duration, PoolManager.instance.mineCenterExplosionPool));
				m_boom.transform.position = cachedTransform.TransformPoint(new Vector3(0.22f, -0.23f, -1f));
				Game.m_timeoutLastMineExplosion = 0f;
				flag = true;
			}
			// When no effect was spawned above, m_boom may still hold an earlier explosion.
			if (m_boom != null)
			{
				m_boom.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			}
		}
		else
		{
			m_boom = PoolManager.instance.mineWallExplosionPool.GetObject();
			StartCoroutine(ReturnExplosionToPool(m_boom.GetComponent<ParticleSystem>().main.duration, PoolManager.instance.mineWallExplosionPool));
			flag = true;
			m_boom.transform.position = transform.TransformPoint(new Vector3(0.35f, -0.25f, -1f));
			// The effect is rotated by the mine angle minus 90°, multiplied by scale.x: z = 90
			// with scale 1 gives 0, and z = 180 with scale -1 gives -90.
			m_boom.transform.eulerAngles = new Vector3(m_boom.transform.eulerAngles.x, m_boom.transform.eulerAngles.y, (transform.eulerAngles.z - 90f) * transform.localScale.x);
		}

		if (flag)
		{
			SoundManager.PlayMineExplosion(1f);
		}
		if (m_boom != null)
		{
			// Placements 2 and 3 show the vertical ring. Any other unstuck placement shows the
			// horizontal one, and a stuck mine on another placement leaves the rings as they are.
			if (m_gridElement.GetMyPlacement() == 2 || m_gridElement.GetMyPlacement() == 3)
			{
				m_boom.transform.Find("ringH").gameObject.SetActive(false);
				m_boom.transform.Find("ringV").gameObject.SetActive(true);
			}
			else if (!m_stuck)
			{
				m_boom.transform.Find("ringH").gameObject.SetActive(true);
				m_boom.transform.Find("ringV").gameObject.SetActive(false);
			}
		}
		if (m_ragdoll.isDead())
		{
			// A killing blast pushes part types 6, 7 and 8 upward by (0, 4), and the effect moves
			// to the "fatality" layer.
			m_ragdoll.GetPartByType(6).SetImpuls(new Vector2(0f, 4f));
			m_ragdoll.GetPartByType(7).SetImpuls(new Vector2(0f, 4f));
			m_ragdoll.GetPartByType(8).SetImpuls(new Vector2(0f, 4f));
			if (m_boom != null)
			{
				Functions.ChangeLayer(m_boom, "fatality");
			}
		}
	}

	/// <summary>
	/// Waits the particle system's main duration, then returns whatever m_boom holds at that moment
	/// to the given pool.
	/// </summary>
	private IEnumerator ReturnExplosionToPool(float _time, Pool _pool)
	{
		yield return new WaitForSeconds(_time);
		_pool.ReturnObject(m_boom);
	}

	protected override void HideWeapon()
	{
		base.HideWeapon();
		gameObject.SetActive(false);
	}

	protected override void OnTriggerEnter2D(Collider2D _collider)
	{
		base.OnTriggerEnter2D(_collider);
		if (Game.state == "build")
		{
			return;
		}
		// Requiring a null parent excludes a mine that is already stuck to a body.
		if (_collider.gameObject.tag == "Player" && gameObject.transform.parent == null && !m_stuck && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			// The center variant only schedules sticking and Boom, and disables particleCollider
			// so nothing is registered on the wall meanwhile.
			if (m_gridElement.GetMyPlacement() == 5)
			{
				m_needStick = true;
				m_stuck = true;
				m_bodyToStick = _collider.gameObject;
				m_needBoom = true;
				transform.Find("particleCollider").gameObject.SetActive(false);
			}
			else
			{
				if (m_worked)
				{
					return;
				}
				RagdollPart component = _collider.gameObject.GetComponent<RagdollPart>();
				if (!component.isDead)
				{
					Attack(component, 0f);
				}
			}
		}
	}

	/// <summary>
	/// Detaches from the body, decrementing the shared counter if it was parented, and zeroes the
	/// rotation before attacking the stored body part.
	/// </summary>
	private void Boom()
	{
		float num = 0f;
		if (cachedTransform.parent != null)
		{
			m_countMineOnRagdol--;
		}
		cachedTransform.parent = null;
		cachedTransform.eulerAngles = new Vector3(0f, 0f, num);
		Attack(m_bodyToStick.GetComponent<RagdollPart>(), 0f);
	}

	private void UpdateBoom()
	{
		if (m_needBoom)
		{
			m_curTimeToBoom += Time.deltaTime;
			if (m_curTimeToBoom >= m_timeToSBoom)
			{
				m_curTimeToBoom = 0f;
				Boom();
				m_needBoom = false;
			}
		}
	}

	/// <summary>
	/// After the short delay the mine follows the body as a child, and its BoxCollider2D is
	/// disabled so no further triggers fire until BuildingMode re-enables it.
	/// </summary>
	private void UpdateSteak()
	{
		if (m_needStick)
		{
			m_curTimeToStick += Time.deltaTime;
			if (m_curTimeToStick >= m_timeToStick)
			{
				m_needStick = false;
				m_curTimeToStick = 0f;
				cachedTransform.parent = m_bodyToStick.transform;
				GetComponent<BoxCollider2D>().enabled = false;
				m_countMineOnRagdol++;
			}
		}
	}

	private void UpdateHide()
	{
		if (m_needHide)
		{
			m_currTimeToHide += Time.deltaTime;
			if (m_currTimeToHide >= m_timeToHide)
			{
				Hide();
				m_needHide = false;
				m_currTimeToHide = 0f;
			}
		}
	}

	private void Hide()
	{
		m_currentMine.SetActive(true);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Undoes one round of play: re-shows the visual, clears worked and boom state, and re-enables
	/// the collider. While the state is "fatality", parent, position, rotation and the explosion
	/// effect are kept.
	/// </summary>
	public override void BuildingMode()
	{
		base.BuildingMode();
		gameObject.SetActive(true);
		ResetHide();
		m_worked = false;
		// Balances the increment made in UpdateSteak when the mine is still attached to a body.
		if (cachedTransform.parent != null)
		{
			m_countMineOnRagdol--;
		}
		if (Game.state != "fatality")
		{
			if (m_boom)
			{
				m_boom.SetActive(false);
			}
			cachedTransform.parent = null;
			cachedTransform.position = m_position;
			cachedTransform.eulerAngles = m_angle;
		}
		if (m_buttonAnim != null)
		{
			m_buttonAnim.SetBool("follow", false);
		}
		m_curTimeToBoom = 0f;
		m_needBoom = false;
		GetComponent<BoxCollider2D>().enabled = true;
		transform.localScale = m_scale;
	}

	/// <summary>
	/// Snapshots the transform for BuildingMode and looks up the glow Animator under the active
	/// variant; in dungeon mode m_buttonAnim is not assigned here.
	/// </summary>
	public override void PlayMode()
	{
		base.PlayMode();
		m_collider.enabled = true;
		m_collider.isTrigger = true;
		m_scale = transform.localScale;
		m_position = cachedTransform.position;
		m_angle = cachedTransform.eulerAngles;
		m_stuck = false;
		if (!isDungeon)
		{
			if (m_gridElement.GetMyPlacement() == 5)
			{
				m_buttonAnim = cachedTransform.Find("mineCenter").Find("mine_glow_holder").Find("mine_glow_animation")
					.gameObject.GetComponent<Animator>();
			}
			else
			{
				m_buttonAnim = cachedTransform.Find("mine_holder").Find("mine_glow_holder").Find("mine_glow_animation").gameObject
					.GetComponent<Animator>();
			}
		}
	}

	private void ResetHide()
	{
		m_needHide = false;
		m_currTimeToHide = 0f;
		m_currentMine.SetActive(true);
	}

	/// <summary>
	/// Runs outside play only, and acts only on a change to a non-zero placement. Placement 0 is
	/// not recorded, so the sequence 5 → 0 → 5 makes no second SetInCenter call.
	/// </summary>
	private void UpdatePlacement()
	{
		if (Game.state == "play")
		{
			return;
		}
		if (m_gridElement.GetMyPlacement() == m_prevPlacement)
		{
			return;
		}
		if (m_gridElement.GetMyPlacement() == 0)
		{
			return;
		}
		if (m_gridElement.GetMyPlacement() == 5)
		{
			SetInCenter(true);
		}
		else
		{
			SetInCenter(false);
		}
		m_prevPlacement = m_gridElement.GetMyPlacement();
	}

	/// <summary>
	/// Static, so this value and both counters below are shared by all mines.
	/// </summary>
	public static float TIMEOUT_EXPLOSION = 0.1f;

	public static int m_countRemoveMine;

	/// <summary>
	/// Incremented when a mine is parented to a body and decremented when Boom or BuildingMode
	/// unparents it.
	/// </summary>
	public static int m_countMineOnRagdol;

	public bool GetInCenter()
	{
		return cachedTransform.Find("mineCenter").gameObject.activeSelf;
	}

	/// <summary>
	/// Fetches its components itself instead of relying on them being set. Both variants use a
	/// 10×10 grid element and the same collider; they differ in which child is active, the outline
	/// child shown and the radius renderer offset.
	/// </summary>
	public void SetInCenter(bool _val)
	{
		m_gridElement = gameObject.GetComponent<GridElement>();
		GameObject obj = cachedTransform.Find("selection_renderer").gameObject;
		m_collider = gameObject.GetComponent<BoxCollider2D>();
		m_radiusRenderer = transform.Find("radius_renderer").GetComponent<RadiusRenderer>();
		if (_val)
		{
			if(m_objForOutline == null)
			{
				InitOutline();
			}
			m_objForOutline.transform.Find("center").gameObject.SetActive(true);
			m_objForOutline.transform.Find("wall").gameObject.SetActive(false);
			cachedTransform.Find("mineCenter").gameObject.SetActive(true);
			cachedTransform.Find("mine_holder").gameObject.SetActive(false);
			m_currentMine = cachedTransform.Find("mineCenter").gameObject;
			m_gridElement.sizeX = 10;
			m_gridElement.sizeY = 10;
			m_gridElement.SetupQuad();
			obj.transform.localScale = new Vector3(1f, 1f, 1f);
			obj.transform.localPosition = new Vector3(0f, -0.5f, 0f);
			m_collider.size = new Vector2(0.47f, 0.47f);
			m_collider.offset = new Vector2(0.25f, -0.25f);
			m_radiusRenderer.transform.localPosition = new Vector3(0.1f, -0.1f, 0f);
			cachedTransform.Find("mineCenter").gameObject.transform.localPosition = new Vector3(0.25f, -0.25f, 0f);
			m_gridElement.ResetState();
		}
		else
		{
			m_objForOutline.transform.Find("center").gameObject.SetActive(false);
			m_objForOutline.transform.Find("wall").gameObject.SetActive(true);
			cachedTransform.Find("mineCenter").gameObject.SetActive(false);
			cachedTransform.Find("mine_holder").gameObject.SetActive(true);
			m_currentMine = gameObject.transform.Find("mine_holder").gameObject;
			m_gridElement.sizeX = 10;
			m_gridElement.sizeY = 10;
			m_gridElement.SetupQuad();
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0f, -0.5f, 0f);
			m_collider.size = new Vector2(0.47f, 0.47f);
			m_collider.offset = new Vector2(0.25f, -0.25f);
			m_radiusRenderer.transform.localPosition = new Vector3(0.25f, -0.25f, 0f);
			m_gridElement.ResetState();
		}
	}

	/// <summary>
	/// While tutorial progress is 3 or less, achievements are shown. At progress 1, an x strictly
	/// between -0.5 and 0.5 (for example 0.2) advances to stage 3 and offers game start. At
	/// progress 3, a mine outside that range moves to stage 2 and raises the tutorial flag.
	/// </summary>
	public override void Place() {
        m_inTutorInRightPlase = false;
		Achievement1.MinePlaced();
		if(GameSave.GetTutorialProgress() <= 3) {
			Game.instance.guiManager.GetBaseGUI().SetVisibleAchievements(2);
		}
		if (GameSave.GetTutorialProgress() == 1)
		{
			if (base.cachedTransform.localPosition.x > -0.5f)
			{ 
				if (base.cachedTransform.localPosition.x < 0.5f)
				{
                    Game.instance.guiManager.SetTutorialStage2(3);
                    GameSave.SetTutorialProgress2(3);
                    Game.instance.guiManager.GetBuildingGUI().ShowStartGame();
                }
			}
		}

		if (GameSave.GetTutorialProgress() == 3)
		{
			if (base.cachedTransform.localPosition.x < -0.5f || base.cachedTransform.localPosition.x > 0.5f)
			{
				Game.instance.guiManager.SetTutorialStage2(2);
                GameSave.SetTutorialProgress2(1);
                m_inTutorInRightPlase = true;
			}
		}
	}

    public bool inTutorInRightPlace {
        get {
            return m_inTutorInRightPlase;
        }
    }

    /// <summary>
    /// Undoes the registration made in Start.
    /// </summary>
    private void OnDestroy()
	{
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
