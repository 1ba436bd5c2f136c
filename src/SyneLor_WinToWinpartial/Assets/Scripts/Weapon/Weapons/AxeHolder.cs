/*
 * Drives a weapon of up to three rotating blades and shows each blade's ammo on its own progress
 * ring. Init finds the child objects by name, hands the configured damage to the blades and pushes
 * speed, ammo and delay to them. Level and direction changes are not applied at once: InitLevel
 * clears m_levelInited, and the next Update lays blades out for the level and re-syncs the
 * direction visuals. The sign of m_rotationSpeed is the only store of direction, and every
 * direction change re-runs InitBlades so the blades get the new speed. BladeDestroy counts broken
 * blades and stops the fan once all blades for the level are gone.
 */
using UnityEngine;

public class AxeHolder : BaseWeapon {

    private GameObject m_bladeG1;
    private GameObject m_bladeG2;
    private GameObject m_bladeG3;
    private AxeBlade m_blade1;
    private AxeBlade m_blade2;
    private AxeBlade m_blade3;
    private Animator m_fanAnimator;
    private Animator m_dirrectionArrowAnim;
    private SpriteRenderer m_dirrectionSprite;
    private GameObject m_dirrectionArrow;
    private CircleProgressor m_blade1Prog;
    private CircleProgressor m_blade2Prog;
    private CircleProgressor m_blade3Prog;
    private int m_bladesDestroyed;
    private float m_bladeDamage;
    private bool m_levelInited = false;
    private bool m_inited = false;


    void Start () {
        Init();
    }

    public void Init()
    {
        // Init is public and is also called from Start, so this guard makes any call after the
        // first a no-op.
        if (!m_inited)
        {
            m_inited = true;
            base.Start();
            m_needFollowRagdollParts = false;
            m_bladeG1 = transform.Find("axeBlade1").gameObject;
            m_bladeG2 = transform.Find("axeBlade2").gameObject;
            m_bladeG3 = transform.Find("axeBlade3").gameObject;

            m_dirrectionArrow = transform.Find("rotation_direction").gameObject;
            m_dirrectionArrowAnim = m_dirrectionArrow.GetComponent<Animator>();
            m_dirrectionSprite = m_dirrectionArrow.GetComponent<SpriteRenderer>();

            m_blade1 = m_bladeG1.GetComponent<AxeBlade>();
            m_blade2 = m_bladeG2.GetComponent<AxeBlade>();
            m_blade3 = m_bladeG3.GetComponent<AxeBlade>();
            // The configured damage moves to the blades and the holder's own m_damage is zeroed.
            // This must run before InitBlades, which reads m_bladeDamage.
            m_bladeDamage = m_damage;
            m_damage = 0;

            m_fanAnimator = transform.Find("axe_base_holder").Find("axe_fan_holder").Find("axe_fan_animation").GetComponent<Animator>();
        
            InitBlades();

            m_blade1Prog = transform.Find("blade1_prog").GetComponent<CircleProgressor>();
            m_blade2Prog = transform.Find("blade2_prog").GetComponent<CircleProgressor>();
            m_blade3Prog = transform.Find("blade3_prog").GetComponent<CircleProgressor>();

            // Needs the three progressors found just above, because the override sets their
            // layers.
            ResetProgressorLayer();
        }
    }

    public override void InitLevel(int lvl)
    {
         
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;

            case 2:
                break;
        }

        // Defers the blade layout to the next Update, which reads m_lvl there.
        m_levelInited = false;
    }

    private void InitBlades()
    {
        // Passes the current signed m_rotationSpeed, which is why ChangeDirrection calls this
        // again after flipping the sign.
        m_blade1.Init(this, m_rotationSpeed, m_bladeDamage, m_ammo, m_attackDelay);
        m_blade2.Init(this, m_rotationSpeed, m_bladeDamage, m_ammo, m_attackDelay);
        m_blade3.Init(this, m_rotationSpeed, m_bladeDamage, m_ammo, m_attackDelay);
    }

    void Update () {
        
        if (!m_levelInited)
        {
            m_levelInited = true;

            UpdateBladesToLvl();
            // Two flips restore the sign (speed 90 becomes -90, then 90 again), but each flip
            // re-syncs blades, arrow, fan and outline to the current direction.
            ChangeDirrection();
            ChangeDirrection();
        }

        // All three rings are refreshed every frame, including those of blades hidden at lower
        // levels.
        m_blade1Prog.SetVals(m_blade1.m_ammo, m_blade1.m_maxAmmo);
        m_blade2Prog.SetVals(m_blade2.m_ammo, m_blade2.m_maxAmmo);
        m_blade3Prog.SetVals(m_blade3.m_ammo, m_blade3.m_maxAmmo);
    }

    protected override void ResetForPlayMode()
    {
        m_dirrectionSprite.enabled = false;
        UpdateBladesToLvl();
        // Blade 1 always enters play mode; blades 2 and 3 only when the current level left them
        // active.
        m_blade1.PlayMode();
        if (m_bladeG2.activeSelf)
            m_blade2.PlayMode();
        if (m_bladeG3.activeSelf)
            m_blade3.PlayMode();
        m_fanAnimator.SetBool("play_mode", true);
        // Restarts the count that BladeDestroy compares with m_lvl.
        m_bladesDestroyed = 0;
    }

    protected override void ResetForBuildingMode()
    {
        m_dirrectionSprite.enabled = true;
        m_fanAnimator.SetBool("play_mode", false);
        UpdateBladesToLvl();
        m_blade1.BuildingMode();
        m_blade2.BuildingMode();
        m_blade3.BuildingMode();
    }

    public override void InitAxeDelay()
    {
        m_blade1.SetDelay(m_attackDelay);
        m_blade2.SetDelay(m_attackDelay);
        m_blade3.SetDelay(m_attackDelay);
    }

    /// <summary>
    /// Turns every blade, ring and outline on or off, then keeps only those for m_lvl. Blades are
    /// spaced evenly: at level 2 blade 2 starts at 180 degrees; at level 3 blades 2 and 3 start at
    /// 120 and 240. Blade 1 keeps its own start rotation. A level outside 1 to 3 leaves all three
    /// blades active and shows no outline.
    /// </summary>
    private void UpdateBladesToLvl()
    {
        m_bladeG1.SetActive(true);
        m_bladeG2.SetActive(true);
        m_bladeG3.SetActive(true);

        m_blade1Prog.gameObject.SetActive(true);
        m_blade2Prog.gameObject.SetActive(true);
        m_blade3Prog.gameObject.SetActive(true);

        m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
        m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);
        m_objForOutline.transform.Find("lvl3").gameObject.SetActive(false);
        switch (m_lvl)
        {
            case 1:
                m_bladeG2.SetActive(false);
                m_bladeG3.SetActive(false);

                m_blade2Prog.gameObject.SetActive(false);
                m_blade3Prog.gameObject.SetActive(false);

                m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
                break;

            case 2:
                m_blade2.SetInitRotation(180);
                m_bladeG3.SetActive(false);

                m_blade3Prog.gameObject.SetActive(false);

                m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
                break;
            case 3:
                m_blade2.SetInitRotation(120);
                m_blade3.SetInitRotation(240);

                m_objForOutline.transform.Find("lvl3").gameObject.SetActive(true);
                break;
        }
        m_blade1.UpdateToInitRotation();
        m_blade2.UpdateToInitRotation();
        m_blade3.UpdateToInitRotation();
    }

    public void ChangeDirrection()
    {
        // Negating the speed reverses the spin; Clockwise reads a negative speed as clockwise.
        m_rotationSpeed *= -1;
        InitBlades();

        bool isClockwise = Clockwise();
        m_dirrectionArrowAnim.SetBool("clockwise", isClockwise);
        m_blade1.SetClockwise(isClockwise);
        m_blade2.SetClockwise(isClockwise);
        m_blade3.SetClockwise(isClockwise);

        m_fanAnimator.SetBool("counter_clockwise", !isClockwise);

        #region outline
        ChangeDirOutline(isClockwise);
        #endregion
    }

    private void ChangeDirOutline(bool isClockwise)
    {
        // Mirrors the outline children of all three level groups, not only the shown one, so
        // switching level later keeps the right facing.
        for (int i = 1; i <= 3; i++)
        {
            Transform lvlN = m_objForOutline.transform.Find("lvl" + i);

            for (int j = 0; j < lvlN.transform.childCount; j++)
            {
                lvlN.transform.GetChild(j).localScale = isClockwise ? new Vector3(-1, 1, 1) : Vector3.one;
            }
        }
    }

    public void BladeDestroy()
    {
        m_bladesDestroyed++;
        // At level n there are n active blades, so the fan stops when the n-th breaks. The
        // equality test fires only once per play session.
        if (m_bladesDestroyed == m_lvl)
        {
            m_fanAnimator.SetBool("play_mode", false);
        }
    }

    private bool Clockwise()
    {
        bool clockwise = m_rotationSpeed < 0;
        return clockwise;
    }

    public override void SetProgressorColorMoreAmmo()
    {
        m_blade1Prog.SetBarColorMoreAmmo();
        m_blade2Prog.SetBarColorMoreAmmo();
        m_blade3Prog.SetBarColorMoreAmmo();
    }

    public override void SetProgressorColorGreen()
    {
        m_blade1Prog.SetGreenBarColor();
        m_blade2Prog.SetGreenBarColor();
        m_blade3Prog.SetGreenBarColor();
    }

    public void PlaySoundHitRagdoll()
    {
        WeaponSound.PlayAxeHit(_audioSource, 1);
    }

    public void PlaySoundDestroyBlade()
    {
        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.AXE_BROKE, 1, true, true);
    }

    public override void SetProgressorLayer(string _layerName)
    {
        base.SetProgressorLayer(_layerName);
        // Looks the rings up by name instead of using the cached fields.
        transform.Find("blade1_prog").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
        transform.Find("blade2_prog").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
        transform.Find("blade3_prog").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }
    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();
        // While the weapon is held by the mouse, only the base reset runs and the blade rings keep
        // their current layer.
        if (m_isInMouse)
        {
            return;
        }
        m_blade1Prog.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
        m_blade2Prog.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
        m_blade3Prog.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
}
