/*
 * Drives a crossbow weapon with two visual levels. InitLevel picks which animator and outline
 * object are active, and that animator is stored in m_currentAnim. Attack only fires the "shot"
 * trigger. The animation then calls back through mArbalet_anim into CreateBolt or CreateBolt2,
 * which spawn bolts, spend ammo and update the matching progress bar. DeadDamage turns a bolt hit
 * on a living part into base damage and gives back one ammo. BuildingMode restores full bars and
 * animator flags.
 */
using UnityEngine;

public class mArbalet : BaseWeapon
{
    public float m_shotForce = 1600;
    public GameObject m_bolt;
    public AudioClip m_stretchFX;

    Animator m_anim;
    Animator m_anim2;
    Transform m_shotPos;
    /// <summary>
    /// Assigned only in InitLevel for levels 1 and 2. Attack, CreateBolt, CreateBolt2 and
    /// BuildingMode all use it, so InitLevel must run before them.
    /// </summary>
    Animator m_currentAnim;
    /// <summary>
    /// Muzzle points of the level-2 twin launcher; CreateBolt2 fires one bolt from each.
    /// </summary>
    Transform m_shotPos1;
    Transform m_shotPos2;
    SimpleProgressor m_progressor1;
    SimpleProgressor m_progressor2;
    GameObject m_lastAttackBolt;
    AudioSource m_audioSource;

    protected override void Start()
    {
        m_shotPos = transform.Find("m_arbalet_anim/shot_pos");
        m_shotPos1 = transform.Find("m_arbalet2_anim/shot_pos1");
        m_shotPos2 = transform.Find("m_arbalet2_anim/shot_pos2");
        m_weaponObj = gameObject.transform.Find("m_arbalet_anim").gameObject;
        m_anim = m_weaponObj.GetComponent<Animator>();
        m_anim2 = transform.Find("m_arbalet2_anim").GetComponent<Animator>();
        m_additionalCanBeHidenCheck = false;
        m_progressor1 = transform.Find("m_arbalet_anim/progressor").GetComponent<SimpleProgressor>();
        // A 1-of-1 value shows a full bar while building; the real ammo counts replace it after
        // each shot.
        m_progressor1.SetVals(1, 1);
        m_progressor2 = transform.Find("m_arbalet2_anim/progressor").GetComponent<SimpleProgressor>();
        m_progressor2.SetVals(1, 1);
        base.Start();
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        if (m_ammo > 0)
        {
            // No bolt is created here: the shot animation's event calls CreateBolt or CreateBolt2.
            // The state goes back to S_AIM at once.
            m_currentAnim.SetTrigger("shot");
            SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.CROSSBOW_SHOOT);
            ChangeState(S_AIM);
        }
    }
    public void PlayStretchFX()
    {
        m_audioSource.PlayOneShot(m_stretchFX, 0.3f);
    }

    public GameObject GetLastBolt () {
        return m_lastAttackBolt;
    }

    public void CreateBolt()
    {
        if (Game.state == "play")
        {
            GameObject bolt = Object.Instantiate(m_bolt);
            bolt.transform.position = m_shotPos.position;
            // The bolt takes the weapon's rotation, so local +X is the firing direction. With the
            // weapon at 90 degrees and unit scale, (1,0,0) becomes (0,1,0), and the force is
            // (0,1600) at the default m_shotForce.
            bolt.transform.eulerAngles = m_weaponObj.transform.eulerAngles;
            bolt.GetComponent<ArbaletBolt>().Init(this);
            var force = bolt.transform.TransformVector(new Vector3(1, 0, 0)) * m_shotForce;
            bolt.GetComponent<Rigidbody2D>().AddForce(force);
            // One ammo per shot. have_ammo goes false when the count reaches 0, and the bar shows
            // ammo against m_maxAmmo.
            m_ammo--;
            m_currentAnim.SetBool("have_ammo", m_ammo > 0);
            m_progressor1.SetVals(m_ammo, m_maxAmmo);
        }
    }
    public void CreateBolt2()
    {
        if (Game.state == "play")
        {
            // The level-2 shot returns to aim before spawning. Its two bolts share m_weaponObj's
            // rotation, which FixedUpdate keeps equal on both launchers.
            ChangeState(S_AIM);
            GameObject bolt = Object.Instantiate(m_bolt);
            bolt.transform.position = m_shotPos1.position;
            bolt.transform.eulerAngles = m_weaponObj.transform.eulerAngles;
            bolt.GetComponent<ArbaletBolt>().Init(this);
            var force = bolt.transform.TransformVector(new Vector3(1, 0, 0)) * m_shotForce;
            bolt.GetComponent<Rigidbody2D>().AddForce(force);

            GameObject bolt1 = Object.Instantiate(m_bolt);
            bolt1.transform.position = m_shotPos2.position;
            bolt1.transform.eulerAngles = m_weaponObj.transform.eulerAngles;
            bolt1.GetComponent<ArbaletBolt>().Init(this);
            force = bolt1.transform.TransformVector(new Vector3(1, 0, 0)) * m_shotForce;
            bolt1.GetComponent<Rigidbody2D>().AddForce(force);

            // Two bolts cost a single ammo.
            m_ammo--;
            m_currentAnim.SetBool("have_ammo", m_ammo > 0);
            m_progressor2.SetVals(m_ammo, m_maxAmmo);
        }
    }

    public void DeadDamage(RagdollPart _part, GameObject bolt)
    {
        // Hits on dead parts do nothing, so they give no refund and no combo.
        if (_part.isDead)
        {
            return;
        }
        // Base damage with distance 0. The +1 ammo then refunds the shot that landed, and the bolt
        // is kept for GetLastBolt.
        base.Attack(_part, 0);
        m_ammo += 1;
        ChangeState(S_AIM);
        m_lastAttackBolt = bolt;
        Combo.instance.AddBolt();
    }

    public override void PlayMode()
    {
        base.PlayMode();
    }
    public override void BuildingMode()
    {
        base.BuildingMode();
        m_progressor1.SetVals(1, 1);
        m_progressor2.SetVals(1, 1);
        // Clearing a pending "shot" trigger stops a queued shot from firing when play starts
        // again.
        m_currentAnim.SetBool("have_ammo", true);
        m_currentAnim.ResetTrigger("shot");
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // The level-2 animator copies the level-1 rotation every physics step, even while level 1
        // is inactive. Bolt rotation is always read from the level-1 object.
        m_anim2.transform.rotation = m_anim.transform.rotation;
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        // Any level other than 1 or 2 leaves m_currentAnim and the active objects unchanged.
        switch (m_lvl)
        {
            case 1:
                m_anim2.gameObject.SetActive(false);
                m_anim.gameObject.SetActive(true);
                m_anim.SetBool("do_reload", true);
                m_currentAnim = m_anim;
                m_objForOutline.transform.Find("lvl1").gameObject.SetActive(true);
                m_objForOutline.transform.Find("lvl2").gameObject.SetActive(false);
                break;
            case 2:
                m_anim2.gameObject.SetActive(true);
                m_anim2.SetBool("do_reload", true);
                m_anim.gameObject.SetActive(false);
                m_currentAnim = m_anim2;
                m_objForOutline.transform.Find("lvl1").gameObject.SetActive(false);
                m_objForOutline.transform.Find("lvl2").gameObject.SetActive(true);
                break;
        }
        m_currentAnim.SetBool("have_ammo", true);
    }
    public override void Place()
    {
       
    }
}
