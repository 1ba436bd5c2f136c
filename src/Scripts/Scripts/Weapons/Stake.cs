/*
 * Runs a stake trap that impales a ragdoll in two stages. A trigger sensor calls Pierce, which
 * snaps the touching body onto the stake's axis, starts the attack animation and arms a 1.5 second
 * force-release timer. While the stake is rising, a second sensor calls Fixing, which calls
 * Attack, stains the stake with blood and, after a short coroutine delay, pins the target with a
 * FixedJoint2D in Fix. DeleteJoints releases the body and is reached from the animation end event,
 * from the delete sensor once JOINT_DELAY has passed, or from the timer in Update. Each release
 * starts the attack cooldown that UpdateAttackDelay clears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Stake : BaseWeapon
{
	private int m_speed = 80;
	private bool m_isIdle = true;
	private RaycastHit2D[] m_arrRaycast;
	private GameObject m_idle;
	private GameObject m_attack;
	private Rigidbody2D m_attackRigidbody;
	private bool m_isGoBack;
	private bool m_onTop;
	private float m_timeOnTop = 2f;
	private float m_currTimeOnTop;
	private bool m_onStake;
	/// <summary>
	/// True from Pierce until the attack animation reports its end; Fixing only pins a body while
	/// it is set.
	/// </summary>
	private bool m_isStakeMoving;
	/// <summary>
	/// True while the stake is retracted; Pierce refuses to fire until UpdateStakeMoving sets it
	/// back.
	/// </summary>
	private bool m_isStakeHiden = true;
	private bool m_isPierce;
	private float m_pierceDelay = 0.02f;
	private float m_currentPierceTime;
	private GameObject m_bodyToConnect;
	private CircleProgressor m_progressor;
	private GameObject m_stakeImg;
	private Animator m_animator;
	private Animator m_bloodAnimator;
	private FixedJoint2D m_joint;
	/// <summary>
	/// Cooldown after a release: DeleteJoints clears m_canAttack and sets m_needUpdateAttackDelay,
	/// and UpdateAttackDelay restores m_canAttack after m_attackDelay seconds.
	/// </summary>
	private bool m_canAttack = true;
	private float m_curreTimeAttackDelay;
	private bool m_needUpdateAttackDelay;
	private DecalManager m_decalManager;
	/// <summary>
	/// Seconds left before Update forces a release; any negative value means the timer is off, and
	/// Pierce sets it to 1.5.
	/// </summary>
	private float m_forceStopAfter = -1;

	/// <summary>
	/// Becomes true JOINT_DELAY seconds after each Fixing, so the delete sensor cannot release a
	/// body the moment it is pinned.
	/// </summary>
	private bool m_jointCanBeDestroy;

	private List<Sprite> m_bloodList;
	private SpriteRenderer m_bloodSprite;
	/// <summary>
	/// Running sum that picks the blood sprite in SetBlood; BuildingMode resets it to zero.
	/// </summary>
	private float m_bloodProgress;

	private MaskManager m_maskManager;

	/// <summary>
	/// Part held by the joint: the touched object for hand-mode boxes, otherwise the ragdoll's main
	/// body.
	/// </summary>
	private RagdollPart m_targetPart;

	private int m_fixCount;
	private bool m_inNeedFix;

	private const float JOINT_DELAY = 0.5f;

	protected override void Start ()
	{
		base.Start ();
		m_needFollowRagdollParts = false;
		// Adds to the shared mask request count; OnDestroy takes it back.
		MaskManager.needMask++;
		m_maskManager = GameObject.Find ("MaskManager").GetComponent<MaskManager>();

		Transform animTransform = transform.Find ("stake 1").Find ("animation");
		m_animator = animTransform.gameObject.GetComponent<Animator> ();
		m_stakeImg = animTransform.Find ("stake").gameObject;
		m_joint = animTransform.Find ("stake").gameObject.GetComponent<FixedJoint2D> ();
		m_attackEnded = animTransform.gameObject.GetComponent<AttackEnded> ();

		m_bloodAnimator = animTransform.Find("stake").Find("stake_blood").gameObject.GetComponent<Animator>();

		m_progressor = transform.Find ("circle_progressor").gameObject.GetComponent<CircleProgressor> ();
		m_progressorOrderInLayer = 52;
		ResetProgressorLayer ();
		m_decalManager = Game.instance.decalManager;
		if (m_decalManager == null) {
			m_decalManager = GameObject.Find ("DecalManager").GetComponent <DecalManager>();
		}

		m_bloodSprite = animTransform.Find("stake").Find("stake_blood").GetComponent<SpriteRenderer>();

		m_stakeImg.SetActive(false);
		m_bloodSprite.enabled = false;
		// Registered here and unregistered in OnDestroy.
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch(m_lvl)
		{
		case 1:
			break;
		case 2:
			// Level 2 raises max ammo by half and switches the grid placement mode; level 1 and
			// any other level keep the defaults.
			m_maxAmmoMultipler = 1.5f;
			m_gridElement.SetMyPlacementMode(13);
			break;
		}

		m_grid.SetZonesVisible(true, false);
	}

	protected override void Update ()
	{
		base.Update ();
		UpdateStakeMoving ();
		UpdateAttackDelay ();

		// Force-release countdown: once it crosses below zero the body is released, even if no
		// other release path has fired.
		if (m_forceStopAfter > 0)
		{
			m_forceStopAfter -= Time.deltaTime;
			if (m_forceStopAfter < 0)
			{
				DeleteJoints(true);
			}
		}
	}

	/// <summary>
	/// Runs after the delay chosen in Fixing. It lines the target up with the stake across its
	/// placement (x for floor or ceiling, y for walls), anchors the joint at that point in the
	/// stake's local space, then connects and enables it.
	/// </summary>
	IEnumerator Fix(float _time)
	{
		yield return new WaitForSeconds(_time);
		m_inNeedFix = false;
		if (m_gridElement.GetMyPlacement () == GridElement.PLACEMENT_FLOOR || m_gridElement.GetMyPlacement () == GridElement.PLACEMENT_CEILING) {
			m_targetPart.rigidbody.position = new Vector2 (m_stakeImg.transform.position.x, m_targetPart.rigidbody.position.y);
		} else {
			m_targetPart.rigidbody.position = new Vector2 (m_targetPart.rigidbody.position.x, m_stakeImg.transform.position.y);
		}
		m_joint.anchor = m_joint.transform.InverseTransformPoint (m_targetPart.rigidbody.position);
		m_joint.connectedBody = m_targetPart.rigidbody;
		m_joint.enabled = true;
		m_fixCount ++;
		m_onStake = true;
		// Outside hand mode the ragdoll also records this stake as holding it.
		if (!GameMode.IsHandMode ()) {
			m_ragdoll.AddHoldingWeapon (this);
		}
	}

	/// <summary>
	/// Called by the fix sensor while the stake rises. boxFlag marks a hand-mode box and lets it
	/// past the stake, hook and rocket checks. Every body needs ammo, no active cooldown, a moving
	/// stake and no current pin.
	/// </summary>
	public void Fixing(GameObject _body, bool boxFlag = false)
	{
		if (m_ragdoll.isOnStake || m_ragdoll.isOnHook) {
			if (!boxFlag) {
				return;
			}
		}
		if (m_ragdoll.isOnRocket && !boxFlag)
		{
			return;
		}
		if (m_ammo <= 0) {
			return;
		}
		if (!m_canAttack) 
		{
			return;
		}
		if (!m_isStakeMoving || m_onStake) {
			return;
		}

		m_targetPart = _body.GetComponent<RagdollPart> ();
		// For a ragdoll the joint always takes the main body, whichever part touched the sensor.
		if (!boxFlag) {
			m_targetPart = m_ragdoll.mainBody;
		}

		if (m_ragdoll.IsInWater())
		{
			Achievement71.Progress();
		}
		if (m_ragdoll.isOnHook)
		{
			Achievement89.Progress();
		}

		Attack (m_targetPart, 0f);
		float time;
		time = 0.02f;
		// The pin waits 0.02 s, or 0.005 s when the target is less than 2 units from the stake's
		// origin.
		if (Vector2.Distance((Vector2)transform.position, m_targetPart.GetPosition()) < 2f) {
			time = 0.005f;
		}
		m_inNeedFix = true;
		StartCoroutine (Fix (time));

		SetBlood();

		// Blood sprays along the stake's local +x axis, converted to world space.
		Vector3 bloodDir = transform.TransformVector (new Vector3(1f, 0f, 0f));
		m_decalManager.SpawnAllBlood (_body.GetComponent<RagdollPart>(), _body.transform.position, bloodDir, 1.6f, true, true);
		m_ragdoll.isOnStake = true;
		// Locks out the delete sensor until JoinCanBeDestroy finishes.
		m_jointCanBeDestroy = false;
		StartCoroutine (JoinCanBeDestroy ());
		if (!boxFlag) {
			m_ragdoll.AddHoldingWeapon (this);
		}
	}

	private IEnumerator JoinCanBeDestroy ()
	{
		yield return new WaitForSeconds (JOINT_DELAY);
		m_jointCanBeDestroy = true;
	}

	/// <summary>
	/// Called by the trigger sensor on each physics step that a player part stays inside. It fires
	/// only with ammo, no cooldown, a retracted and idle stake, and the ragdoll not yet on a stake.
	/// Unless forcePierce is set (hand-mode boxes), the touching part must also be the ragdoll's
	/// main body.
	/// </summary>
	public void Pierce(GameObject _body, bool forcePierce = false)
	{
		if (!m_ragdoll) {
			return;
		}
		if (m_ragdoll.isOnStake && !forcePierce) {
			return;
		}
		if(m_ammo<=0) {
			return;
		}
		if (!m_canAttack) 
		{
			return;
		}
		if (m_isStakeMoving || m_onStake || !m_isStakeHiden || (_body.GetComponent<RagdollPart>() != m_ragdoll.mainBody && !forcePierce))
		{
			return;
		}

		m_maskManager.NeedGenerateMask();
		Rigidbody2D _rigidbody = _body.GetComponent<Rigidbody2D> ();

		// Snaps the body onto the stake's line: floor and ceiling stakes copy the stake's x, wall
		// stakes copy its y.
		if (m_gridElement.GetMyPlacement () == GridElement.PLACEMENT_FLOOR || m_gridElement.GetMyPlacement () == GridElement.PLACEMENT_CEILING) {
			_body.GetComponent<RagdollPart> ().rigidbody.position = new Vector2 (m_stakeImg.transform.position.x, _body.GetComponent<RagdollPart> ().rigidbody.position.y);
		} else {
			_body.GetComponent<RagdollPart> ().rigidbody.position = new Vector2 (_body.GetComponent<RagdollPart> ().rigidbody.position.x, m_stakeImg.transform.position.y);
		}

		for (int i = 0; i < m_ragdollParts.Count; i++) {
			_body.GetComponent<RagdollPart> ().rigidbody.velocity = Vector2.zero;
		}

		m_animator.SetTrigger ("attack");

		Achievement90.Progress(this.gameObject);

		// Opens the window in which the fix sensor may pin the body.
		m_isStakeMoving = true;
		m_isStakeHiden = false;

		SoundManager.PlaySoundWeapon (_audioSource, WeaponSoundType.STAKE_ATTACK, 1f, true, true);
		m_forceStopAfter = 1.5f;
	}

	private void UpdateStakeMoving()
	{
		// When the attack animation ends, the stake stops counting as moving and the hide sound
		// plays 1.05 s later. Once IsEnded reports false again, the stake counts as hidden and
		// Pierce may fire.
		if (m_isStakeMoving && m_attackEnded.IsEnded ()) {
			m_isStakeMoving = false;	
			StartCoroutine (PlayHideSound ());
		}
		if (!m_isStakeHiden && !m_isStakeMoving && !m_attackEnded.IsEnded()) {
			m_isStakeHiden = true;
		}
	}

	private IEnumerator PlayHideSound()
	{
		yield return new WaitForSeconds (1.05f);
		SoundManager.PlaySoundWeapon (_audioSource, WeaponSoundType.STAKE_HIDE, 1f, true, true);
	}

	private void UpdateAttackDelay()
	{
		if(m_needUpdateAttackDelay)
		{
			m_curreTimeAttackDelay += Time.deltaTime;
			// Uses >=, so the cooldown ends on the first frame the sum reaches m_attackDelay.
			if(m_curreTimeAttackDelay>=m_attackDelay)
			{
				m_curreTimeAttackDelay = 0f;
				m_needUpdateAttackDelay = false;
				m_canAttack = true;
			}
		}
	}

	private void SetBlood()
	{
		// Each hit adds sprites-per-ammo. With 4 sprites and m_maxAmmo 8, progress goes 0.5, 1.0,
		// 1.5 … 4.0, giving indexes 0, 0, 1, 1, 2, 2, 3, 3; the clamps hold the last index if hits
		// exceed m_maxAmmo. Needs the list built in PlayMode.
		m_bloodProgress += (float)m_bloodList.Count / (float)m_maxAmmo;
		int spriteInd = Mathf.CeilToInt (m_bloodProgress) - 1;
		if (spriteInd < 0)
		{
			spriteInd = 0;
		}
		if (spriteInd > m_bloodList.Count - 1)
		{
			spriteInd = m_bloodList.Count - 1;
		}
		m_bloodSprite.sprite = m_bloodList [spriteInd];
		m_bloodSprite.enabled = true;
	}

	public bool onStake
	{
		get
		{
			return m_onStake;
		}
	}

	/// <summary>
	/// Releases the pinned part and does nothing unless a pin is active, so every release path can
	/// call it. It gives the part an impulse of (0, 10), clears the ragdoll's stake flag and starts
	/// the attack cooldown; the parameter is not read.
	/// </summary>
	public void DeleteJoints(bool wtfCheck = false)
	{
		if (!m_onStake) {
			return;
		}
		m_onStake = false;
		m_ragdoll.RemoveHoldingWeapon (this);
		m_joint.enabled = false;
		m_fixCount --;
		m_targetPart.SetImpuls(new Vector2(0,10));
		m_needUpdateAttackDelay = true;
		m_canAttack = false;
		m_ragdoll.isOnStake = false;
		m_ragdoll.RemoveHoldingWeapon(this);
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		base.Attack(_part, distance);
		if (m_progressor)
		{
			m_progressor.SetVals (m_ammo, m_maxAmmo);

			// Counts toward an achievement when a ceiling stake spends its last ammo in hand mode.
			if (m_ammo == 0 && GameMode.IsHandMode() && m_gridElement.GetMyPlacement() == GridElement.PLACEMENT_CEILING) {
				Achievement302.Progress();
			}
		}
	}

	/// <summary>
	/// Returns the stake to its editor state: full progressor, hidden stake and animation, and no
	/// blood set. StopAllCoroutines cancels any pending Fix, joint-delay or hide-sound coroutine.
	/// </summary>
	public override void BuildingMode()
	{
		if (m_progressor)
		{
			m_progressor.SetVals (m_maxAmmo, m_maxAmmo);
		}
		base.BuildingMode ();
		m_onStake = false;
		m_ragdoll.RemoveHoldingWeapon (this);
		m_stakeImg.SetActive(false);
		m_isStakeMoving = false;
		m_isStakeHiden = true;
		m_animator.Play ("stake_hidden");

		if (m_bloodList != null)
		{
			m_bloodSprite.sprite = null;
			m_bloodList.Clear ();
			m_bloodList = null;
			m_bloodProgress = 0f;
		}
		StopAllCoroutines ();
	}

	public override void PlayMode ()
	{
		base.PlayMode ();
		m_stakeImg.SetActive (true);
		// With int bounds Random.Range excludes the upper one, so this picks sprite set 0 or 1.
		int random = UnityEngine.Random.Range (0, 2);
		// A fresh list is built on each play so BuildingMode can clear it.
		m_bloodList = new List<Sprite >(SkinManager.instance.skin.GetStakeSprites (random));
	}

	private void OnDestroy()
	{
		// Guarded so the shared count never drops below zero.
		if (MaskManager.needMask > 0) {
			MaskManager.needMask--;
		}
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	public bool jointCanBeDestroy
	{
		get
		{
			return m_jointCanBeDestroy;
		}
	}

	public override void SetProgressorLayer (string _layerName)
	{
		base.SetProgressorLayer (_layerName);
		transform.Find ("circle_progressor").GetComponent<CircleProgressor> ().SetLayer (_layerName, m_progressorOrderInLayer);
	}

	public override void ResetProgressorLayer ()
	{
		base.ResetProgressorLayer ();

		// Leaves the layer alone while the weapon is held by the mouse.
		if (m_isInMouse) {
			return;
		}

		m_progressor.SetLayer (m_progressorLayer, m_progressorOrderInLayer);
	}
}
