/*
 * Drives a placed weapon through a small integer state machine: building (7), play start (1), aim
 * (2), shoot (3), shot animation (4), hide (5) and hidden (6). PlayMode and BuildingMode switch
 * between rounds, and FixedUpdate runs the update for the current state. Those updates call
 * FollowRagdollPart, which picks the nearest ragdoll part, turns toward it and calls Attack; Shot
 * then spends ammo and deals damage and impulse. Subclasses hook in through virtual methods such
 * as Attack, OnShot, InitLevel and the reset hooks. When ammo runs out, the weapon swings back to
 * its initial rotation, may spawn a hider, slides out and deactivates until building mode restores
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseWeapon : CachedTransform
{
    public static bool NEED_PRINT = true;

    public int m_ammo;

    public int m_maxAmmo;

    /// <summary>
    /// Inspector value of m_maxAmmo, captured once in Start. Reset rebuilds m_maxAmmo from it, so
    /// repeated multipliers never stack.
    /// </summary>
    private int m_baseAmmo;

    /// <summary>
    /// Applied to m_baseAmmo in Reset. Subclass levels raise it, and SetMaxAmmoMultipler ignores
    /// values below 1.
    /// </summary>
    protected float m_maxAmmoMultipler = 1f;

    public float m_followRadius;

    public float m_attackRadius;

    public float m_baseAttackRadius;

    public float m_attackDelay;

    [Space(10f)]
    public float m_damage;

    protected float m_baseDamage;

    public float m_impulse;

    public float m_rotationSpeed;

    protected Vector3 m_lastAim = default(Vector3);

    public const int S_INIT = 1;

    public const int S_AIM = 2;

    public const int S_SHOT = 3;

    public const int S_SHOT_ANIM = 4;

    public const int S_HIDE = 5;

    public const int S_HIDEN = 6;

    public const int S_IDLE_BUILDING_MODE = 7;

    public const int S_FATALITY_WAIT = 8;

    public const int S_NONE = 9;

    /// <summary>
    /// Starts in building mode.
    /// </summary>
    protected int m_state = 7;

    /// <summary>
    /// Reload timer. It grows by fixedDeltaTime while aiming, is clamped at m_attackDelay, and Shot
    /// subtracts from it.
    /// </summary>
    protected float m_delay;

    /// <summary>
    /// Z rotation of m_weaponObj taken at play start. Hiding turns back to it, and building mode
    /// restores it.
    /// </summary>
    protected float m_initRotation;

    public int m_lvl = 1;

    protected bool m_reloaded;

    /// <summary>
    /// Aim error in degrees below which FollowRagdollPart allows an attack; the check there
    /// compares against the same value, 2.
    /// </summary>
    private const float MIN_ANGLE_DELTA_TO_SHOT = 2f;

    private bool m_axeDelayInited;

    /// <summary>
    /// Part type of the current target, or -1 when there is none.
    /// </summary>
    protected int m_targetId = -1;

    protected RagdollPart m_dummy;

    protected Ragdoll m_ragdoll;

    protected List<RagdollPart> m_ragdollParts;

    protected BoxCollider2D m_collider;

    protected GameObject m_weaponObj;

    protected GameObject m_center;

    protected Transform _centerTransform;

    protected AttackEnded m_attackEnded;

    protected GridElement m_gridElement;

    protected RadiusRenderer m_radiusRenderer;

    protected bool m_wasAttaking;

    protected bool m_isInAttackRadius;

    protected bool m_needFollowRagdollParts = true;

    protected bool m_isInFollowRadius;

    protected bool m_isCanAttack = true;

    /// <summary>
    /// Subclasses can clear this to stay in the shooting state at zero ammo instead of hiding.
    /// </summary>
    protected bool m_additionalCanBeHidenCheck = true;

    protected Game p_game;

    protected bool m_needPlayModeOnNextFrame;

    private int m_level;

    private bool m_needResetLayers;

    private bool m_started;

    private GameObject m_hider;

    /// <summary>
    /// Position at play start. The hide slide measures its distance from here, and building mode
    /// moves the weapon back here.
    /// </summary>
    private Vector3 m_basePos = default(Vector3);

    private bool m_basePosInited;

    private bool m_inHideFromScene;

    /// <summary>
    /// Per-second slide velocity, set by HideFromScene to the object's local -x in world space.
    /// </summary>
    private Vector3 m_hideStep = default(Vector3);

    protected UpgradesGUI m_upgradesGUI;

    protected PlacementGrid m_grid;

    protected bool m_isInMouse;

    protected AudioSource _audioSource;

    protected string m_progressorLayer = "Weapons1Back";

    protected int m_progressorOrderInLayer = 21;

    private bool m_needGoToIdle;

    protected bool m_isDungeon;

    /// <summary>
    /// Scratch vectors reused by FollowAsFireWeapon on every call.
    /// </summary>
    private Vector3 target = default(Vector3);

    private Vector3 curr = default(Vector3);

    private Vector3 cross = default(Vector3);

    protected GameObject m_objForOutline;

    protected virtual void Start()
    {
        // Subclasses such as BarrelHolder may call base.Start themselves, and this guard keeps
        // setup to one run.
        if (!m_started)
        {
            InitOutline();
            m_started = true;
            m_initRotation = 0f;
            m_baseDamage = m_damage;
            // Full ammo at start, and the inspector maximum kept as the base for later
            // multipliers.
            m_ammo = m_maxAmmo;
            m_baseAmmo = m_maxAmmo;
            p_game = Game.instance;
            m_collider = base.gameObject.GetComponent<BoxCollider2D>();
            Transform transform = base.transform.Find("radius_renderer");
            m_gridElement = base.gameObject.GetComponent<GridElement>();
            m_center = transform.gameObject;
            _centerTransform = m_center.transform;
            _audioSource = base.gameObject.GetComponent<AudioSource>();
            // Falls back to an AudioSource on a child object.
            if (_audioSource == null)
            {
                _audioSource = base.gameObject.GetComponentInChildren<AudioSource>();
            }
            if ((bool)transform)
            {
                m_radiusRenderer = transform.GetComponent<RadiusRenderer>();
                if (m_radiusRenderer != null)
                {
                    m_radiusRenderer.m_radius1 = m_attackRadius;
                }
            }
            m_upgradesGUI = p_game.guiManager.GetUpgradesGUI();
            m_grid = p_game.placementGrid;
            m_baseAttackRadius = m_attackRadius;
            if (m_gridElement != null)
            {
                int weaponType = m_gridElement.GetWeaponType();
                // Types 2 and 3 share the upgrade level of type 1, and types 59 and 60 share that
                // of type 58.
                if (weaponType == 2 || weaponType == 3)
                {
                    weaponType = 1;
                }
                if (weaponType == 59 || weaponType == 60)
                {
                    weaponType = 58;
                }
                // InitLevel is virtual, so subclasses apply level effects here, after the fields
                // above are set.
                InitLevel(m_upgradesGUI.GetWeaponLevel(weaponType));
            }
        }
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
        // A PlayMode deferred by PlayModeOnNextFrame runs before the state dispatch in the same
        // step.
        if (m_needPlayModeOnNextFrame)
        {
            m_needPlayModeOnNextFrame = false;
            PlayMode();
        }
        // States 1, 7, 8 and 9 have no per-step work.
        switch (m_state)
        {
            case 4:
                UpdateShotAnim();
                break;
            case 3:
                UpdateShoot();
                break;
            case 2:
                UpdateAim();
                break;
            case 5:
                UpdateHide();
                break;
            case 6:
                UpdateHiden();
                break;
        }
    }

    protected void Reset()
    {
        // Cast truncates. For example, 5 × 1.5 = 7.5 gives 7 rounds.
        m_maxAmmo = (int)((float)m_baseAmmo * m_maxAmmoMultipler);
        m_ammo = m_maxAmmo;
        m_delay = 0f;
        if ((bool)m_attackEnded)
        {
            m_attackEnded.Reset();
        }
    }

    public void ChangeState(int newState)
    {
        // A hidden weapon ignores every state change except the return to building mode.
        if (m_state == 6 && newState != 7)
        {
            return;
        }
        m_state = newState;
        switch (newState)
        {
            case 5:
                break;
            case 1:
                // Gets a fresh ragdoll and part list for each round. The axe delay flag is cleared
                // so that state 2 can run InitAxeDelay once again.
                m_ragdoll = p_game.GetRagdoll();
                m_ragdollParts = m_ragdoll.GetPartsOfRagdoll(true);
                m_axeDelayInited = false;
                if ((bool)m_weaponObj)
                {
                    m_initRotation = m_weaponObj.transform.eulerAngles.z;
                }
                m_basePos = cachedTransform.position;
                m_basePosInited = true;
                Reset();
                ResetForPlayMode();
                // State 1 moves straight on to aiming, so it never lasts past this call.
                ChangeState(2);
                break;
            case 2:
                m_reloaded = false;
                m_delay = 0f;
                // Only weapon type 9 uses this, once per round.
                if ((bool)m_gridElement && m_gridElement.GetWeaponType() == 9 && !m_axeDelayInited)
                {
                    m_axeDelayInited = true;
                    InitAxeDelay();
                }
                break;
            case 4:
                m_reloaded = false;
                break;
            case 3:
                break;
            case 7:
                // Puts position and active state back before the subclass hook and the ammo
                // refill.
                BaseReserForBuildingMode();
                ResetForBuildingMode();
                Reset();
                if ((bool)m_weaponObj)
                {
                    m_weaponObj.transform.eulerAngles = new Vector3(m_weaponObj.transform.eulerAngles.x, m_weaponObj.transform.eulerAngles.y, m_initRotation);
                }
                break;
        }
    }

    protected virtual void UpdateShotAnim()
    {
        FollowRagdollPart(false);
    }

    private void UpdateAim()
    {
        m_delay += Time.fixedDeltaTime;
        // Once the timer passes m_attackDelay it is clamped and the state becomes shooting. With a
        // delay of 0.5 and a step of 0.02, that takes about 25 steps.
        if (m_delay > m_attackDelay)
        {
            m_delay = m_attackDelay;
            m_reloaded = true;
            ChangeState(3);
        }
        if (m_ammo > 0)
        {
            FollowRagdollPart(false);
        }
        // m_needGoToIdle was set by the FollowRagdollPart call just before whenever a target was
        // being tracked.
        if (m_needGoToIdle)
        {
            GoToIdle();
        }
        if (!m_isInAttackRadius)
        {
            StopAttaking();
        }
    }

    private void UpdateShoot()
    {
        // With no ammo the weapon starts swinging back (state 5). HideWeapon and StopAttaking let
        // subclasses react.
        if (m_ammo <= 0 && m_additionalCanBeHidenCheck)
        {
            ChangeState(5);
            HideWeapon();
            StopAttaking();
            return;
        }
        if (m_ammo > 0)
        {
            FollowRagdollPart(true);
        }
        if (!m_isInAttackRadius)
        {
            StopAttaking();
        }
    }

    public void FollowRagdollPart(bool _needAttack)
    {
        if (!m_needFollowRagdollParts)
        {
            return;
        }
        // num holds the distance to the chosen target and starts as a large sentinel, so any part
        // can win the search.
        float num = 99999f;
        bool flag2 = false;
        m_isInAttackRadius = false;
        m_isInFollowRadius = false;
        bool flag3 = false;
        bool flag4 = false;
        float num2 = 0f;
        RagdollPart partByType = m_ragdoll.GetPartByType(m_targetId);
        // A target whose part type no longer exists in the ragdoll is dropped.
        if (partByType == null)
        {
            m_targetId = -1;
        }
        if (m_targetId != -1)
        {
            m_dummy = m_ragdoll.GetPartByType(m_targetId);
            float num3 = Vector2.Distance(_centerTransform.position, m_dummy.GetPosition());
            num = num3;
            bool flag5 = false;
            // The current target is kept until it leaves the follow radius or dies.
            if (num3 > m_followRadius)
            {
                flag5 = true;
            }
            if (m_dummy.isDead)
            {
                flag5 = true;
            }
            if (flag5)
            {
                m_targetId = -1;
                m_dummy = null;
                flag4 = false;
            }
        }
        // Picks the nearest part. Only a strictly smaller distance replaces the current choice, so
        // on a tie the earlier part in the list wins.
        if (m_targetId == -1)
        {
            int count = m_ragdollParts.Count;
            for (int i = 0; i < count; i++)
            {
                RagdollPart ragdollPart = m_ragdollParts[i];
                float num5 = Vector2.Distance(_centerTransform.position, ragdollPart.GetPosition());
                if (!(num5 < num))
                {
                    continue;
                }
                num = num5;
                int partType = ragdollPart.GetPartType();
                m_targetId = partType;
                m_dummy = ragdollPart;
            }
        }
        if ((bool)m_dummy)
        {
            if (num < m_attackRadius && _needAttack)
            {
                flag3 = true;
            }
            if (num < m_followRadius)
            {
                flag4 = true;
            }
            if (num < m_attackRadius)
            {
                m_isInAttackRadius = true;
            }
        }
        if (flag4)
        {
            num2 = FollowAsFireWeapon(m_dummy);
            flag2 = true;
            m_isInFollowRadius = true;
        }
        // Fires only when attacking is allowed in this state, the target is inside the attack
        // radius, the aim error left after this step's turn is under 2 degrees, and m_isCanAttack
        // holds.
        if (flag3 && num2 < 2f && m_isCanAttack)
        {
            m_isInAttackRadius = true;
            Attack(m_dummy, num);
        }
        // True whenever a target was tracked this step.
        m_needGoToIdle = flag2;
    }

    private void UpdateHide()
    {
        if ((bool)m_weaponObj)
        {
            float initRotation = m_initRotation;
            // Two candidate turns back to m_initRotation; the one with the smaller size is used.
            // For example, with init 0 and current 350, the candidates are -350 and 10, so the
            // weapon turns +10, at 3 degrees per step.
            float num = initRotation - m_weaponObj.transform.eulerAngles.z;
            float num2 = initRotation + (360f - m_weaponObj.transform.eulerAngles.z);
            float num3 = 0f;
            num3 = ((!(Mathf.Abs(num) < Mathf.Abs(num2))) ? num2 : num);
            if (Mathf.Abs(num3) < 0.01f)
            {
                ChangeState(6);
                int myPlacement = m_gridElement.GetMyPlacement();
                // Placements 6 to 9 skip the hider object.
                if (myPlacement != 9 && myPlacement != 6 && myPlacement != 7 && myPlacement != 8)
                {
                    WeaponsHideManager component = GameObject.Find("WeaponsHideManager").GetComponent<WeaponsHideManager>();
                    m_hider = component.CreateHider(base.transform.position, base.transform.rotation);
                    m_hider.GetComponent<WeaponHider>().InitWeapon(this, base.transform.localScale.x);
                }
                return;
            }
            float d = num3;
            // Caps the return turn at 3 degrees per step in either direction.
            if (d > 3f)
            {
                d = 3f;
            }
            else if (d < -3f)
            {
                d = -3f;
            }
            m_weaponObj.transform.eulerAngles = new Vector3(0f, 0f, m_weaponObj.transform.eulerAngles.z + d);
        }
    }

    private void UpdateHiden()
    {
        if (m_inHideFromScene)
        {
            base.transform.position += m_hideStep * Time.deltaTime;
            float num = Vector3.Distance(base.transform.position, m_basePos);
            // Slides until it is 2 units from m_basePos, then closes the hider doors and
            // deactivates. BuildingMode reactivates it.
            if (num > 2f)
            {
                m_inHideFromScene = false;
                m_hider.GetComponent<WeaponHider>().CloseDoors();
                base.gameObject.SetActive(value: false);
            }
        }
    }

    public void DecAmmo()
    {
        m_ammo--;
    }

    public bool HaveAmmo()
    {
        return m_ammo > 0;
    }

    protected void Shot(RagdollPart _part, float distance, bool decAmmo = true)
    {
        // Negative damage or a part with no rigidbody makes the shot do nothing: no ammo is spent
        // and the state does not change.
        if (!(m_damage < 0f) && (bool)_part.rigidbody)
        {
            // UpdateAim clamped the timer at m_attackDelay, so at time speed 1 this brings it back
            // to 0.
            m_delay -= m_attackDelay * p_game.m_timeSpeed;
            if (decAmmo)
            {
                m_ammo--;
            }
            m_wasAttaking = true;
            Vector2 vector = default(Vector2);
            // With zero impulse the vector stays zero, so DealDamage also receives a zero push.
            if (Mathf.Abs(m_impulse) > 0f)
            {
                vector = new Vector2(_part.GetPosition().x - _centerTransform.position.x, _part.GetPosition().y - _centerTransform.position.y);
                vector.Normalize();
                _part.SetImpuls(vector * m_impulse);
            }
            if (m_gridElement.GetWeaponType() == 4)
            {
                if (m_ragdoll.IsOnSpikes())
                {
                    Achievement9.Progress();
                }
                if (_part.GetPartType() == 1)
                {
                    Achievement10.Progress();
                }
            }
            if (m_damage > 0f)
            {
                m_ragdoll.DealDamage(_part.GetPartType(), m_damage, m_gridElement.GetWeaponType(), vector * m_impulse, false, base.gameObject, 0);
            }
            // Moves to the shot animation state before the OnShot hook runs.
            ChangeState(4);
            OnShot(_part, distance);
        }
    }

    protected virtual void OnShot(RagdollPart _part, float distance)
    {
    }

    protected virtual float Follow(RagdollPart _part)
    {
        return 0f;
    }

    public void _FolowAsFireWeapon(RagdollPart _part)
    {
        FollowAsFireWeapon(_part);
    }

    /// <summary>
    /// Turns m_weaponObj toward the part by at most m_rotationSpeed degrees and returns the error
    /// left over. For example, with an error of 10 and a speed of 3, it turns 3 and returns 7,
    /// which is not yet under the 2 degrees needed to fire.
    /// </summary>
    protected virtual float FollowAsFireWeapon(RagdollPart _part)
    {
        if (m_weaponObj == null)
        {
            return 0f;
        }
        Vector3 position = _centerTransform.position;
        position.z = 0f;
        target = (_part.GetPosition() - position).normalized;
        curr = m_weaponObj.transform.TransformVector(Vector3.right);
        m_lastAim = target;
        float num = Vector3.Dot(target, curr);
        num /= target.magnitude * curr.magnitude;
        float num2 = Mathf.Acos(num);
        // The int cast is 1 only when rounding pushes the cosine to 1 or above. The angle is then
        // forced to 0 rather than taken from Acos outside its range.
        bool flag = (int)num == 1;
        if (flag)
        {
            num2 = 0f;
        }
        float num3 = num2 * 180f / (float)Math.PI;
        cross = Vector3.Cross(target, curr);
        // The sign of the cross product's z picks the turn direction.
        num3 *= Mathf.Sign(0f - cross.z);
        float num4 = 0f;
        num4 = ((!(Mathf.Abs(num3) > Mathf.Abs(m_rotationSpeed))) ? num3 : (m_rotationSpeed * Mathf.Sign(num3)));
        float result = Mathf.Abs(num3 - num4);
        if (num3 > 0f || num3 < 0f)
        {
            m_weaponObj.transform.eulerAngles = new Vector3(m_weaponObj.transform.eulerAngles.x, m_weaponObj.transform.eulerAngles.y, m_weaponObj.transform.eulerAngles.z + num4);
        }
        return result;
    }

    public void ForceAttack(RagdollPart _part, float distance)
    {
        Attack(_part, distance);
    }

    protected virtual void Attack(RagdollPart _part, float distance)
    {
        Shot(_part, distance);
    }

    protected virtual void StopAttaking()
    {
        m_wasAttaking = false;
    }

    public bool IsAttacking()
    {
        return m_wasAttaking;
    }

    protected virtual void HideWeapon()
    {
    }

    public float GetAngle(Vector3 from, Vector3 to)
    {
        Vector3 vector = Vector3.Normalize(from);
        Vector3 vector2 = Vector3.Normalize(to);
        Vector3 vector3 = new Vector3(0f, 0f, 1f);
        float num = Mathf.Acos(Vector3.Dot(vector, vector2));
        Vector3 lhs = Vector3.Cross(vector, to);
        float num2 = Vector3.Dot(vector3, lhs);
        if (num2 < 0f)
        {
            num = 0f - num;
        }
        num = num * 180f / (float)Math.PI;
        float x = from.x;
        float y = from.y;
        float x2 = to.x;
        float y2 = to.y;
        // Returns the unsigned angle in degrees between the x and y parts of the two vectors,
        // found from their normalized dot product.
        num = Mathf.Acos((x * x2 + y * y2) / (Mathf.Sqrt(x * x + y * y) * Mathf.Sqrt(x2 * x2 + y2 * y2))) * 180f / (float)Math.PI;
        return num;
    }

    public int level
    {
        get
        {
            return m_level;
        }
        set
        {
            // Only 1 and 2 are stored; other values are ignored.
            if (value > 0 && value < 3)
            {
                m_level = value;
            }
        }
    }

    public void PlayModeOnNextFrame()
    {
        m_needPlayModeOnNextFrame = true;
    }

    public virtual void PlayMode()
    {
        m_collider.enabled = false;
        ChangeState(1);
        m_gridElement.ShowGoldBack(false, false);
    }

    public virtual void BuildingMode()
    {
        ChangeState(7);
        m_collider.enabled = true;
        m_wasAttaking = false;
        if (m_needResetLayers)
        {
            SetLayerRecursively(base.gameObject, "weapon");
        }
        if (m_gridElement != null)
        {
            m_gridElement.ShowGoldBack(true, false);
        }
    }

    public virtual void FatalityWaitMode()
    {
        ChangeState(8);
        m_gridElement.ShowGoldBack(false, false);
    }

    public virtual void DisableCollider()
    {
        if ((bool)m_collider)
        {
            m_collider.enabled = false;
        }
    }

    protected virtual void ResetForPlayMode()
    {
    }

    private void BaseReserForBuildingMode()
    {
        if (m_basePosInited)
        {
            base.transform.position = m_basePos;
            base.gameObject.SetActive(value: true);
        }
        m_inHideFromScene = false;
        m_targetId = -1;
    }

    protected virtual void ResetForBuildingMode()
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D _collider)
    {
    }

    public virtual void Place()
    {
    }

    protected virtual void GoToIdle()
    {
        m_needGoToIdle = false;
    }

    public float GetChardgePrc()
    {
        // Fraction of the reload done. For example, 0.25 of 0.5 gives 0.5. Other states report 0.
        if (m_state == 2 || m_state == 3)
        {
            return m_delay / m_attackDelay;
        }
        return 0f;
    }

    public void SetDamage(float val)
    {
        // Truncates to a whole number, so 7.9 becomes 7.
        m_damage = (int)val;
    }

    public float GetDamage()
    {
        return m_damage;
    }

    public virtual void InitAxeDelay()
    {
    }

    public void SetDelay(float val)
    {
        m_delay = val;
    }

    public void SetInitRotation(float r)
    {
        m_initRotation = r;
    }

    public int GetState()
    {
        return m_state;
    }

    public void SetMaxAmmoMultipler(float val)
    {
        if (val >= 1f)
        {
            m_maxAmmoMultipler = val;
        }
    }

    public virtual void SetProgressorColorMoreAmmo()
    {
    }

    public virtual void SetProgressorColorGreen()
    {
    }

    protected void SetCurrAmmo(int val)
    {
        m_ammo = val;
    }

    public static void SetLayerRecursively(GameObject obj, string name)
    {
        // Flags each weapon reached, so that its BuildingMode later restores the "weapon" layer.
        BaseWeapon component = obj.GetComponent<BaseWeapon>();
        if ((bool)component)
        {
            component.NeedResetLayers();
        }
        // Objects on these two layers keep their layer, but their children are still visited.
        if (obj.gameObject.layer != LayerMask.NameToLayer("spickesMask") && obj.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast"))
        {
            obj.gameObject.layer = LayerMask.NameToLayer(name);
        }
        foreach (Transform item in obj.transform)
        {
            SetLayerRecursively(item.gameObject, name);
        }
    }

    public void NeedResetLayers()
    {
        m_needResetLayers = true;
    }

    public void HideByAmmount(Vector3 offset)
    {
        base.transform.position += offset;
    }

    public void HideFromScene()
    {
        if (_audioSource != null && !Game.IsFatalityNow())
        {
            WeaponSound.PlayHideWeapon(_audioSource, 0.7f);
        }
        m_inHideFromScene = true;
        // UpdateHiden then applies this velocity while the weapon is hidden. The sound is skipped
        // during a fatality.
        m_hideStep = base.transform.TransformVector(new Vector3(-1f, 0f, 0f));
    }

    public virtual void InitLevel(int lvl)
    {
    }

    public int GetLevel()
    {
        return m_lvl;
    }

    public virtual void SetWeaponInMouse(bool _val)
    {
        m_isInMouse = _val;
    }

    public bool isInMouse => m_isInMouse;

    public GameObject GetOutlineObject()
    {
        return m_objForOutline;
    }

    public virtual void ConfigOutline()
    {
    }

    public virtual void ResetOutline()
    {
    }

    public virtual void SetProgressorLayer(string _layerName)
    {
    }

    public virtual void ResetProgressorLayer()
    {
    }

    public Transform centerTransform => _centerTransform;

    public Vector3 GetCenterPos()
    {
        // Falls back to the object's own position when there is no radius_renderer child.
        if (m_center != null)
        {
            return m_center.transform.position;
        }
        return base.transform.position;
    }

    public int GetWeaponType()
    {
        if (m_gridElement != null)
        {
            return m_gridElement.GetWeaponType();
        }
        // 0 when there is no GridElement.
        return 0;
    }

    public bool isDungeon
    {
        get
        {
            return m_isDungeon;
        }
        set
        {
            m_isDungeon = value;
        }
    }

    protected void InitOutline()
    {
        // Finds the forOutline child once and hides it until a subclass shows it.
        if (m_objForOutline == null && base.transform.Find("forOutline") != null)
        {
            m_objForOutline = base.transform.Find("forOutline").gameObject;
            m_objForOutline.SetActive(value: false);
        }
    }

    public virtual void ShowOutline()
    {
    }

    public virtual void HideOutline()
    {
    }

    public virtual void Selected()
    {
    }

    public virtual void Deselected()
    {
    }

    public void SetRagdoll(Ragdoll ragdoll)
    {
        m_ragdoll = ragdoll;
    }
}
