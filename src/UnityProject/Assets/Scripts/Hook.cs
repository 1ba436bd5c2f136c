/*
 * Runs a path-following hook that grabs ragdoll parts and damages them while they hang.
 * HookRagdoll joins each touched body with its own HingeJoint2D and spends one ammo on the first
 * body of a grab. Update attacks the target every m_attackDelay seconds. UpdateHook, called from
 * FixedUpdate, releases the joints after m_timeToDestroy, starts an m_hookDelay cooldown, and
 * breaks the spikes off at zero ammo. PlayMode turns the optional chain into physics links;
 * BuildingMode restores hook, chain, spikes and blood. The ragdoll's hook flags and holding-weapon
 * list are shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hook : MovableByPath
{
    /// <summary>
    /// Static, so the attach-sound cooldown is shared by all hooks; each hook's Update subtracts
    /// the frame time from it.
    /// </summary>
    static float _soundHookTimeout = 0.1f;

    [Space(10)]
    [SerializeField] Sprite m_chainSprite;
    [SerializeField] SpriteRenderer m_bloodBase;
    [SerializeField] List<SpriteRenderer> m_bloodSpikes = new List<SpriteRenderer>();

    private bool m_isHooking = false;
    private bool m_isDestroy = false;
    private float m_hookAttackDelay;
    private float m_hookCurrentAttackTime;
    private GameObject m_hook;

    /// <summary>
    /// World position of the hook, taken in PlayMode and written back in BuildingMode.
    /// </summary>
    private Vector2 m_hookPos = new Vector2(); 
    private Transform m_spikes1;
    private Transform m_spikes2;
    private Transform m_spikes1_noChain;
    private Transform m_spikes2_noChain;
    /// <summary>
    /// Link positions recorded in PlayMode, indexed like m_arrChain without its last link.
    /// </summary>
    private List<Vector2> m_startPos = new List<Vector2>();
    private bool m_isAfterHooking = false;
    /// <summary>
    /// Length in seconds of the m_isAfterHooking period that follows a timed release.
    /// </summary>
    private float m_hookDelay = 4.0f;
    private float m_currentTimehookDelay;
    /// <summary>
    /// Seconds a grab lasts before UpdateHook releases it.
    /// </summary>
    private float m_timeToDestroy = 2.0f;
    private float m_currentTimeToDestroy;

    private List<GameObject> m_arrChain = new List<GameObject>();
    private List<GameObject> m_arrSpikes = new List<GameObject>();
    /// <summary>
    /// Start poses, aligned by index with m_arrSpikes so that SetSpikesFree(false) can restore
    /// them.
    /// </summary>
    private List<Vector3> m_arrSpikesStartPos = new List<Vector3>();
    private List<Vector3> m_arrSpikesStartAngle = new List<Vector3>();
    /// <summary>
    /// Joints on the hook, one per attached body, plus the bodies grabbed with ammo use.
    /// DestroyHook clears both lists.
    /// </summary>
    private List<HingeJoint2D> m_arrJointForRagdoll = new List<HingeJoint2D>();
    private List<GameObject> m_arrBodyConnectedToHook = new List<GameObject>();

    private RagdollPart m_bodyToAttack;    
    private bool m_ach62Inc = false;
    /// <summary>
    /// Grows by 0.5 per grabbed body and selects the blood sprite level in SetBlood.
    /// </summary>
    private float m_bloodLvl = 0;

    /// <summary>
    /// Start and InitLevel read this, so it must be set through createChain before they run to
    /// choose between the chain and chainless setup.
    /// </summary>
    private bool m_createChain = true;

    private Transform m_exitSensor;
    private Vector2 m_exitSensorPos = new Vector2();

    protected override void Start()
    {
        m_progressorOrderInLayer = 71;
        Transform tmp = transform.Find("hook");
        m_needFollowRagdollParts = false;

        // The exit sensor's local position is saved so that FixedUpdate and BuildingMode can pin
        // it back.
        m_exitSensor = transform.Find("hook/exit_sensor");
        m_exitSensorPos = m_exitSensor.localPosition;

        SetProgressor();
        m_hook = tmp.gameObject;

        m_rigidbody = transform.Find("hook").GetComponent<Rigidbody2D>();

        // Restored by BuildingMode.
        m_initPos = m_rigidbody.transform.localPosition;

        m_spikes1 = transform.Find("hook/chain_kruks_1");        

        // All four spike groups are scanned, including the hidden variants, so SetSpikesFree can
        // reset whichever set is shown.
        for (int i = 0; i < m_spikes1.childCount; i++)
        {
            AddSpikes(m_spikes1.GetChild(i));
        }

        m_spikes2 = transform.Find("hook/chain_kruks_2");
        for (int i = 0; i < m_spikes2.childCount; i++)
        {
            AddSpikes(m_spikes2.GetChild(i));
        }

        m_spikes1_noChain = transform.Find("hook/no_chain_kruks_1");
        for (int i = 0; i < m_spikes1_noChain.childCount; i++)
        {
            AddSpikes(m_spikes1_noChain.GetChild(i));
        }

        m_spikes2_noChain = transform.Find("hook/no_chain_kruks_2");
        for (int i = 0; i < m_spikes2_noChain.childCount; i++)
        {
            AddSpikes(m_spikes2_noChain.GetChild(i));
        }

        // Only the first spike group is chosen here; InitLevel decides the second.
        m_spikes1.gameObject.SetActive(m_createChain);
        m_spikes1_noChain.gameObject.SetActive(!m_createChain);

        if (m_createChain)
        {
            // Every child of chain becomes a link, in hierarchy order.
            int size = gameObject.transform.Find("chain").childCount;
            transform.Find("chain").gameObject.SetActive(true);
            for (int i = 0; i < size; i++)
            {
                m_arrChain.Add(gameObject.transform.Find("chain").GetChild(i).gameObject);
            }
        } else
        {
            transform.Find("chain").gameObject.SetActive(false);
        }
        ResetProgressorLayer();
        base.Start();
        InitOutline();
        m_bloodLvl = 0;
        SetBlood();
    }

    public void SetProgressor()
    {
        m_progressor = transform.Find("hook/circle_progressor").GetComponent<CircleProgressor>();
    }
    
	/// <summary>
	/// A level of 0 clears the sprites. Any other level is rounded up and capped at 2 to index the
	/// skin's mace sprites, so 0.5 gives index 1, and both 1.5 and 2.5 give index 2.
	/// </summary>
	private void SetBlood()
	{
		if (m_bloodLvl == 0)
		{
            m_bloodBase.sprite = null;
            m_bloodSpikes.ForEach(x => x.sprite = null);
        }
		else
		{
			int lvl = Mathf.CeilToInt(m_bloodLvl);
            if (lvl >= 2)
            {
                lvl = 2;
            }
			m_bloodBase.sprite = SkinManager.instance.skin.GetMaceBaseSprites()[lvl];
			m_bloodSpikes.ForEach(x => x.sprite = SkinManager.instance.skin.GetMaceSpikeSprites()[lvl]);
		}
	}        
    /// <summary>
    /// Only children with a Rigidbody2D count as spikes.
    /// </summary>
    private void AddSpikes(Transform tmp)
    {
        if (tmp.GetComponent<Rigidbody2D>())
        {
            m_arrSpikes.Add(tmp.gameObject);                        
            m_arrSpikesStartPos.Add(tmp.localPosition);
            m_arrSpikesStartAngle.Add(tmp.localEulerAngles);
        }
    }

    public override void InitLevel(int lvl)
    {
        // Level 1 hides the second spike group. Level 2 sets the ammo multiplier to 2 and shows
        // the chain or chainless second group. Both levels show the matching lvl outline under
        // dungeon or lab; other levels change nothing.
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                {
                    m_spikes2.gameObject.SetActive(false);
                    m_spikes2_noChain.gameObject.SetActive(false);
                    if (isDungeon)
                    {
                        m_objForOutline.transform.Find("dungeon").Find("lvl1").gameObject.SetActive(true);
                        m_objForOutline.transform.Find("dungeon").Find("lvl2").gameObject.SetActive(false);
                    }
                    else
                    {
                        m_objForOutline.transform.Find("lab").Find("lvl1").gameObject.SetActive(true);
                        m_objForOutline.transform.Find("lab").Find("lvl2").gameObject.SetActive(false);
                    }
                    break;
                }
            case 2:
                {
                    m_maxAmmoMultipler = 2;
                    m_spikes2.gameObject.SetActive(m_createChain);
                    m_spikes2_noChain.gameObject.SetActive(!m_createChain);

                    if (isDungeon)
                    {
                        m_objForOutline.transform.Find("dungeon").Find("lvl1").gameObject.SetActive(false);
                        m_objForOutline.transform.Find("dungeon").Find("lvl2").gameObject.SetActive(true);
                    }
                    else
                    {
                        m_objForOutline.transform.Find("lab").Find("lvl1").gameObject.SetActive(false);
                        m_objForOutline.transform.Find("lab").Find("lvl2").gameObject.SetActive(true);
                    }
                    break;
                }
        }
    }

	void Update () 
	{
        base.Update();
        _soundHookTimeout -= Time.deltaTime;

        // If the grabbed part has been destroyed, the grab ends.
        if (m_bodyToAttack == null && m_isHooking)
        {
            m_isHooking = false;
        }

        if (m_isHooking)
        {
            // Every m_attackDelay seconds, a live target is attacked and m_ammo rises by one. The
            // state change, ring update and blood spray happen on every tick, even for a dead
            // target.
            m_hookCurrentAttackTime += Time.deltaTime;
            if (m_hookCurrentAttackTime >= m_attackDelay)
            {
                m_hookCurrentAttackTime = 0;
                if (!m_bodyToAttack.isDead)
                {
                    Attack(m_bodyToAttack, 0);
                    m_ammo += 1;
                }
                ChangeState(S_SHOT_ANIM);
                m_progressor.SetVals(m_ammo, m_maxAmmo);

                // Achievement 62 advances at most once per play session; PlayMode clears
                // m_ach62Inc.
                if (m_ammo == 0)
                {
                    if (!m_ach62Inc)
                    {
                        m_ach62Inc = true;
                        Achievement62.Progress();
                    }
                }

                // A random integer angle from 0 to 359, so blood sprays in any direction.
                float rotDeg = UnityEngine.Random.Range(0, 360);
				var aim = LightingSegment.SetAngle(new Vector3(1, 0, 0), rotDeg);

                Game.instance.decalManager.SpawnAllBlood(m_bodyToAttack, m_bodyToAttack.transform.position, aim, 1, true, true);
            }
        }
        else
        {
            // An idle hook with no ammo stops moving along its path.
            if(m_ammo == 0)
            {
                m_movingByGraph = false;
            }
        }
	}

    void UpdateAttack()
    {
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Pins the exit sensor to its saved local position before the hook timers run.
        m_exitSensor.transform.localPosition = m_exitSensorPos;
        UpdateHook();
    }    

    void UpdateChain()
    {
        GameObject chain = new GameObject();
        SpriteRenderer chainSprite = chain.AddComponent<SpriteRenderer>();
        chainSprite.sprite = Instantiate(m_chainSprite);
        chain.transform.parent = gameObject.transform;
    }

    public override void PlayMode()
    {
        base.PlayMode();
        m_ach62Inc = false;
        m_isDestroy = false;
        // Stored before physics takes over, so BuildingMode can return the hook here.
        m_hookPos = m_hook.transform.position;

        if (m_createChain)
        {
            m_hook.GetComponent<Rigidbody2D>().isKinematic = false;
            m_hook.GetComponent<HingeJoint2D>().enabled = true;


            // Among all links except the last, the one whose y is closest to 4.0 is picked. For
            // links at 5.2, 4.1 and 3.0 the differences are 1.2, 0.1 and 1.0, so the link at 4.1
            // is chosen.
            int index = -1;
            float lowest = 100000.0f;

            m_startPos.Clear();

            for (int i = 0; i < m_arrChain.Count - 1; i++)
            {
                m_arrChain[i].GetComponent<Rigidbody2D>().isKinematic = false;
                m_startPos.Add(m_arrChain[i].GetComponent<Rigidbody2D>().position);
                m_arrChain[i].GetComponent<HingeJoint2D>().enabled = true;

                float dif = Mathf.Abs(4.0f - m_arrChain[i].GetComponent<Rigidbody2D>().position.y);
                if (dif < lowest)
                {
                    lowest = dif;
                    index = i;
                }
            }
            // That link is stopped and made kinematic so it anchors the chain.
            m_arrChain[index].transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            m_arrChain[index].transform.GetComponent<Rigidbody2D>().angularVelocity = 0;
            m_arrChain[index].GetComponent<Rigidbody2D>().isKinematic = true;

            // Links above the anchor are hidden; BuildingMode shows them again.
            for (int i = 0; i < m_arrChain.Count; i++)
            {
                if (m_arrChain[i].GetComponent<Rigidbody2D>().position.y > m_arrChain[index].GetComponent<Rigidbody2D>().position.y)
                {
                    m_arrChain[i].SetActive(false);
                }
            }
        }
    }
	
	public override void BuildingMode()
    {
        base.BuildingMode();
        // Cancels a pending HideSpikes, so it cannot hide the spikes after they are restored.
        StopAllCoroutines();
        SetSpikesFree(false);
        DestroyHook();

        m_progressor.SetVals(1, 1);

        m_exitSensor.transform.localPosition = m_exitSensorPos;
        m_hook.GetComponent<Rigidbody2D>().rotation = 0;
        m_hook.GetComponent<Rigidbody2D>().angularVelocity = 0;
        m_hook.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        m_hook.GetComponent<Rigidbody2D>().position = m_hookPos;
        m_hook.GetComponent<Rigidbody2D>().isKinematic = true;
        m_currentTimeToDestroy = 0;
        m_currentTimehookDelay = 0;
        m_isAfterHooking = false;

        if (m_createChain)
        {
            // Restores links from m_startPos, so PlayMode must already have filled it.
            for (int i = 0; i < m_arrChain.Count - 1; i++)
            {
                m_arrChain[i].GetComponent<Rigidbody2D>().rotation = 0;
                m_arrChain[i].GetComponent<HingeJoint2D>().enabled = false;
                m_arrChain[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                m_arrChain[i].GetComponent<Rigidbody2D>().position = m_startPos[i];
                m_arrChain[i].GetComponent<Rigidbody2D>().angularVelocity = 0;
                m_arrChain[i].GetComponent<Rigidbody2D>().isKinematic = true;
            }

            for (int i = 0; i < m_arrChain.Count; i++)
            {
                if (!m_arrChain[i].activeSelf)
                {
                    m_arrChain[i].SetActive(true);
                }
            }
        }

        m_rigidbody.transform.localPosition = m_initPos;
        
        m_bloodLvl = 0;
        SetBlood();
    }
    /// <summary>
    /// Drops one recorded body: each joint on its Rigidbody2D is removed and destroyed, and the
    /// part's hooked flag is cleared. The i-- keeps the loop on the element that slid into the
    /// freed slot. Bodies not in the list are ignored.
    /// </summary>
    public void RemoveHookRagdoll(GameObject _body)
    {
        
        if (m_arrBodyConnectedToHook.IndexOf(_body) >= 0)
        {            
            m_arrBodyConnectedToHook.Remove(_body);
            Rigidbody2D body = _body.GetComponent<Rigidbody2D>();
            for (int i = 0; i < m_arrJointForRagdoll.Count; i++)
            {
                HingeJoint2D joint = m_arrJointForRagdoll[i];
                if (joint.connectedBody == body)
                {
                    joint.connectedBody.GetComponent<RagdollPart>().hooked = false;
                    m_arrJointForRagdoll.Remove(joint);
                    Destroy(joint);
                    i--;
                }
            }
        }
    }

    public void HookRagdoll(GameObject _body, bool decAmmo)
    {
        // A recorded body is joined only once.
        if (m_arrBodyConnectedToHook.IndexOf(_body) >= 0)
        {
            return;
        }

        // While a grab runs with no recorded bodies, new contacts are ignored.
        if (m_isHooking && m_arrBodyConnectedToHook.Count == 0)
        {            
            return;
        }

        if (decAmmo)
        {
            // Only the first body of a grab runs this setup. If the ragdoll is already on a moving
            // hook or this hook travels a path, all hook joints in the grid are destroyed. In hand
            // mode an HM_Box is not registered as held. One ammo is spent. The ragdoll counts as
            // on a moving hook only for a chainless hook with a non-empty path.
            if (!m_isHooking)
            {
                bool one = false;
                if (m_ragdoll.isOnMovingHook)
                {
                    one = true;
                }
                if (m_movingByGraph)
                {
                    one = true;
                }
                if (one)
                {
                    m_grid.DestroyAllHooksJoints();
                }
                Achievement61.Progress();
                bool addHolding = true;
                if (GameMode.IsHandMode())
                {
                    HM_Box b = _body.GetComponent<HM_Box>();
                    if (b != null)
                    {
                        addHolding = false;
                    }
                }
                if (addHolding)
                {
                    m_ragdoll.AddHoldingWeapon(this);
                    m_ragdoll.isOnHook = true;
                }
                    
                m_ammo -= 1;
                m_ragdoll.isOnMovingHook = !m_createChain && m_path != null && m_path.Count > 0;
            }

            // Each body that uses ammo is recorded, adds 0.5 blood and becomes the attack target,
            // so the last one joined is the one attacked.
            m_arrBodyConnectedToHook.Add(_body);
            m_isHooking = true;
            m_bloodLvl += 0.5f;
            SetBlood();

            m_bodyToAttack = _body.GetComponent<RagdollPart>();
        }

        // Every call, with or without ammo use, adds a joint that lets the body swing only between
        // -1 and 1 degree. Bodies joined without ammo use are not recorded in
        // m_arrBodyConnectedToHook.
        HingeJoint2D joint = m_hook.AddComponent<HingeJoint2D>();

        if (joint)
        {
            joint.connectedBody = _body.GetComponent<Rigidbody2D>();
            joint.limits = new JointAngleLimits2D { min = -1.0f, max = 1.0f };
            joint.useLimits = true;
            joint.enabled = true;

            _body.GetComponent<RagdollPart>().hooked = true;
            m_arrJointForRagdoll.Add(joint);
        }

        // The attach sound plays at most once per 0.4 s across all hooks.
        if (_soundHookTimeout <= 0)
        {
            _soundHookTimeout = 0.4f;
            SoundManager.PlayHookAttach(0.8f);
        }
    }

    void UpdateHook()
    {
        // Counts the post-release period, which ends after m_hookDelay (4 s).
        if (m_isAfterHooking)
        {
            m_currentTimehookDelay += Time.deltaTime;
            if(m_currentTimehookDelay >= m_hookDelay)
            {
                m_currentTimehookDelay = 0;
                m_isAfterHooking = false;
            }
        }
        if (m_isHooking)
        {
            // After m_timeToDestroy (2 s) of a grab, the joints are destroyed and the post-release
            // period starts. If ammo is then 0, the spikes break off and isDestroy becomes true.
            m_currentTimeToDestroy += Time.deltaTime;
            if (m_currentTimeToDestroy >= m_timeToDestroy)
            {
                m_isAfterHooking = true;
                m_currentTimeToDestroy = 0;
                DestroyHook();
                if (m_ammo == 0)
                {
                    SetSpikesFree(true);
                    m_isDestroy = true;
                }
            }
        }
    }

    public void DestroyHook(bool resetHooking = true)
    {
        // A full release clears the hooking state, the ragdoll's hook flags and its hold on this
        // weapon, and unmarks the hooked parts. With resetHooking false, only the joints are
        // destroyed, and Achievement 150 counts if there were any.
        if (resetHooking)
        {
            m_isHooking = false;
            m_ragdoll.isOnMovingHook = false;
            m_ragdoll.isOnHook = false;
            m_ragdoll.RemoveHoldingWeapon(this);
        }
        if(m_arrJointForRagdoll.Count > 0 && !resetHooking)
        {
            Achievement150.Progress();
        }
        for (int i = 0; i < m_arrJointForRagdoll.Count; i++)
        {
            if (resetHooking)
            {
                if (m_arrJointForRagdoll[i].connectedBody)
                {
                    m_arrJointForRagdoll[i].connectedBody.GetComponent<RagdollPart>().hooked = false;
                }
            }

            Destroy(m_arrJointForRagdoll[i]);
        }

        m_arrJointForRagdoll.Clear();
        m_arrBodyConnectedToHook.Clear();
    }

    void SetSpikesFree(bool _isFree)
    {
        if (_isFree)
        {
            // Freed spikes become dynamic, solid colliders, and HideSpikes hides them 1.5 s later.
            for (int i = 0; i < m_arrSpikes.Count; i++)
            {
                m_arrSpikes[i].transform.GetComponent<Rigidbody2D>().isKinematic = false;
                m_arrSpikes[i].transform.GetComponent<PolygonCollider2D>().isTrigger = false;
            }
            StartCoroutine(HideSpikes());
            SoundManager.PlayHookBroke(0.8f);
        }
        else
        {
            // Restoring reactivates each spike, stops it, and puts it back at its recorded pose as
            // a kinematic trigger.
            for (int i = 0; i < m_arrSpikes.Count; i++)
            {
                m_arrSpikes[i].SetActive(true);
                m_arrSpikes[i].transform.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                m_arrSpikes[i].transform.GetComponent<Rigidbody2D>().angularVelocity = 0;
                m_arrSpikes[i].transform.GetComponent<Rigidbody2D>().isKinematic = true;
                m_arrSpikes[i].transform.GetComponent<PolygonCollider2D>().isTrigger = true;
                m_arrSpikes[i].transform.localPosition = m_arrSpikesStartPos[i];
                m_arrSpikes[i].transform.localEulerAngles = m_arrSpikesStartAngle[i];
                
            }
        }
    }

    IEnumerator HideSpikes()
    {
        yield return new WaitForSeconds(1.5f);
        for(int i = 0; i < m_arrSpikes.Count; i++)
        {
            m_arrSpikes[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows the dungeon or lab outline to match m_isDungeon; Place calls this again after
    /// placement.
    /// </summary>
    void InitOutline()
    {
        m_objForOutline.transform.Find("dungeon").gameObject.SetActive(m_isDungeon);
        m_objForOutline.transform.Find("lab").gameObject.SetActive(!m_isDungeon);
    }

    public override void Place()
    {
        base.Place();
        InitOutline();
    }

    public bool isHooking
    {
        get
        {
            return m_isHooking;
        }
    }

    public bool isDestroy
    {
        get
        {
            return m_isDestroy;
        }
    }

    /// <summary>
    /// True during the m_hookDelay period after a timed release.
    /// </summary>
    public bool isAfterHoking
    {
        get
        {
            return m_isAfterHooking;
        }
    }

    public override void SetProgressorLayer(string _layerName)
    {
        // Fetches the ring first, so m_progressor is set when this runs.
        SetProgressor();
        base.SetProgressorLayer(_layerName);
        RestoreFromOnPathOrder();
        transform.Find("hook").Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();
        // While held by the mouse, the ring keeps its current layer.
        if (m_isInMouse) { return; }
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

    public bool createChain
    {
        get
        {
            return m_createChain;
        }
        set
        {
            m_createChain = value;
        }
    }
}
