/*
 * A placeable block weapon that can launch up to three homing rockets from its centre per play
 * round. Outside dungeons, level 2 also shows an eye, and SetEvil plays a short evil animation.
 * Start hides the four placement zones and runs the base setup, then registers the block and its
 * zones with the grid and disables the block button in the building GUI. InitLevel swaps the level
 * art in dungeons, and PlayMode re-enables the collider and resets the rocket count.
 */
using UnityEngine;

public class Block : BaseWeapon
{
    [Space(20)]
    public GameObject       m_rocketPrefab;

    private GameObject      m_leftZone;
    private GameObject      m_rightZone;
    private GameObject      m_topZone;
    private GameObject      m_bottomZone;
    private GameObject      m_eye;
    private GameObject      m_eyeLight;
    private Animator        m_anim;
    private const float     MAX_EVIL_TIME = 1.0f;
    private float           m_evilTime;
    private bool            m_isEvil;

    private int             m_currentRocketCount;
    private int             m_maxRocketCount = 3;

    void Start()
    {
        m_leftZone = transform.Find("left_placement").gameObject;
        m_rightZone = transform.Find("right_placement").gameObject;
        m_topZone = transform.Find("top_placement").gameObject;
        m_bottomZone = transform.Find("bottom_placement").gameObject;

        // The animator and eye objects are fetched only outside dungeons, and every later use of
        // them sits behind an isDungeon check.
        if (!isDungeon)
        {
            m_anim = transform.Find("box").GetComponent<Animator>();
            m_eye = transform.Find("box").Find("kub_eye_blue").gameObject;
            m_eyeLight = transform.Find("box").Find("Kub_Light").gameObject;

            m_eye.SetActive(false);
            m_eyeLight.SetActive(false);
        }
        
        m_leftZone.SetActive(false);
        m_rightZone.SetActive(false);
        m_topZone.SetActive(false);
        m_bottomZone.SetActive(false);

        // Runs after the zones are hidden and before the grid calls below use m_grid.
        base.Start();

        m_grid.SetBlockZones(gameObject, m_leftZone, m_rightZone, m_topZone, m_bottomZone);
        m_grid.SetOnblockObjectParentToBlock();
        GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI().DisableBlockButton();
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        // Level 1 shows only the level-1 art and outline in dungeons. Level 2 shows the level-2
        // art there and otherwise turns on the eye. Other levels change nothing but m_lvl.
        switch (m_lvl)
        {
            case 1:
                if (isDungeon)
                {
                    transform.Find("m_block_lvl1").gameObject.SetActive(true);
                    transform.Find("m_block_lvl2").gameObject.SetActive(false);

                    m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
                    m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);
                }
                break;
            case 2:
                if (isDungeon)
                {
                    transform.Find("m_block_lvl1").gameObject.SetActive(false);
                    transform.Find("m_block_lvl2").gameObject.SetActive(true);

                    m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
                    m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
                }
                else
                {
                    m_eye.SetActive(true);
                    m_eyeLight.SetActive(true);
                }
                break;
        }
    }
     
    public override void PlayMode()
    {
        base.PlayMode();
        m_collider.enabled = true;
        m_currentRocketCount = 0;
    }

    /// <summary>
    /// Empty override: the block's collider is left as it is.
    /// </summary>
    public override void DisableCollider()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Development builds can launch a rocket with the R key, under the same limit.
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                CreateRocket();
            }
        }
        if (isDungeon) return; 
        
        // The evil state ends MAX_EVIL_TIME after the latest SetEvil call.
        if (m_isEvil)
        {
            m_evilTime += Time.deltaTime;
            if (m_evilTime > MAX_EVIL_TIME)
            {
                m_isEvil = false;
                m_anim.SetBool("evil", m_isEvil);
            }
        }
    }

    public void SetEvil()
    {
        if (isDungeon) return;

        // Only the first call of a run sets the animator flag; repeat calls just restart the
        // timer.
        if (!m_isEvil)
        {
            m_anim.SetBool("evil", true);
        }
        m_isEvil = true;
        m_evilTime = 0;
    }

    /// <summary>
    /// Does nothing without a prefab or once three rockets have launched since PlayMode. A rocket
    /// spawns unparented at the block centre with z 0 and no rotation, and its Init then orients
    /// it.
    /// </summary>
    public void CreateRocket()
    {
        if (m_rocketPrefab != null)
        {
            if(m_currentRocketCount >= m_maxRocketCount)
            {
                return;
            }

            Vector3 centerPos = GetCenterPos();
            centerPos.z = 0;
            GameObject inst = Instantiate(m_rocketPrefab, centerPos, default(Quaternion), null);
            inst.GetComponent<BlockRocket>().Init();
            m_currentRocketCount += 1;

            WeaponSound.PlayRocketLaunch(_audioSource, 0.9f);
        }
    }
}
