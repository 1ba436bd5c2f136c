/*
 * Drives a crossbow weapon that fires physical bolts at ragdoll parts and counts its ammo down.
 * Start looks up the animators, the ammo progressor and the shared CrossbowBoltManager through
 * fixed child and scene paths. Each Attack spawns a bolt through OnShot, hands it to the bolt
 * manager and lowers ammo. Once ammo reaches zero, the bow shows its empty look. DeadDamage hits a
 * living part, gives one bolt of ammo back and spawns blood. BuildingMode removes every bolt and
 * restores the idle look, so it must run before the next play round.
 */
using UnityEngine;

public class Crossbow : BaseWeapon
{
    [Space(20)]
    public GameObject m_bullet;

    Animator m_frontAnim;
    Animator m_backAnim;

    DecalManager m_decalManager;

    protected SimpleProgressor m_progressor = null;

    CrossbowBoltManager m_boltManager;

    /// <summary>
    /// Depends on the child path arbalet/move/bow_front, bow_back and progressor, and on scene
    /// objects named Managers and DecalManager, all found once and cached here.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        m_weaponObj = this.gameObject.transform.Find("arbalet").gameObject;

        m_frontAnim = m_weaponObj.transform.Find("move").Find("bow_front").gameObject.GetComponent<Animator>();
        m_backAnim = m_weaponObj.transform.Find("move").Find("bow_back").gameObject.GetComponent<Animator>();

        m_progressor = this.gameObject.transform.Find("arbalet").Find("move").Find("bow_back").Find("bow_part1").Find("progressor").GetComponent<SimpleProgressor>();

        m_boltManager = GameObject.Find("Managers").GetComponent<CrossbowBoltManager>();

        // The progressor shows current ammo against maximum ammo, and OnShot refreshes it after
        // each shot.
        m_progressor.SetVals(m_ammo, m_maxAmmo);

        m_decalManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();

        // Registers this weapon with Dragon. OnDestroy removes the same particleCollider object.
        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
    }

    /// <summary>
    /// Level 2 raises the max ammo multiplier to 1.5 and changes the placement mode. Any other
    /// level keeps the defaults. Zones become visible for every level.
    /// </summary>
    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch(m_lvl)
        {
            case 1:
                break;
            case 2:
                m_maxAmmoMultipler = 1.5f;
                m_gridElement.SetMyPlacementMode(253);
                break;
        }
        m_grid.SetZonesVisible(true);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    protected override float Follow(RagdollPart _part)
    {
        return FollowAsFireWeapon(_part);
    }

    /// <summary>
    /// OnShot runs first, so the zero check sees the count after the shot. For example, ammo 1
    /// fires, drops to 0, and the bow switches to the empty look with its loaded arrow hidden.
    /// </summary>
    protected override void Attack(RagdollPart _part, float distance)
    {
        OnShot(_part);
        m_frontAnim.SetTrigger("attack");
        m_backAnim.SetTrigger("attack");
        this.ChangeState(S_AIM);

        if (m_ammo == 0)
        {
            m_frontAnim.SetBool("ammoEmpty", true);
            m_backAnim.SetBool("ammoEmpty", true);

            m_frontAnim.gameObject.transform.Find("bow_arrow").gameObject.SetActive(false);
        }
    }
    private void OnShot(RagdollPart _part)
    {
        GameObject curBullet = MonoBehaviour.Instantiate(m_bullet);
        curBullet.name = "bolt";
        curBullet.GetComponent<BoltCollision>().SetCrossbow(this);
        float angle = GetAngle(gameObject.transform.position, _part.GetPosition());

        // The bolt starts 1.2 units along the weapon's local x axis, at the tip rather than at the
        // weapon's centre.
        curBullet.transform.position = m_weaponObj.
            transform.TransformPoint(new Vector3(1.2f, 0f, 0f));

        curBullet.transform.localScale = new Vector3(1f, 1f, 1f);

        // The direction runs from the bolt's start point to the part and is normalized, so the
        // 1600 force is the same at any distance. For example, a target straight above gives
        // (0,1), so the bolt turns to 90 degrees.
        Vector2 vector = new Vector2(_part.GetPosition().x - curBullet.transform.position.x,
                               _part.GetPosition().y - curBullet.transform.position.y);
        vector.Normalize();
        Vector3 myAngl = m_weaponObj.transform.localEulerAngles;
        myAngl.z = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;
        curBullet.transform.eulerAngles = myAngl;
        curBullet.GetComponent<Rigidbody2D>().AddForce(vector * 1600f);

        // The bolt is registered before ammo changes, so the manager can later reset its angle and
        // remove it.
        m_boltManager.AddBolt(curBullet);

        m_ammo--;

        m_progressor.SetVals(m_ammo, m_maxAmmo);

        SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.CROSSBOW_SHOOT);
    }
    override public void PlayMode()
    {
        base.PlayMode();
    }
    override public void BuildingMode()
    {
        base.BuildingMode();
        m_boltManager.ClearBolts();
        m_frontAnim.SetBool("ammoEmpty", false);
        m_backAnim.SetBool("ammoEmpty", false);
        m_frontAnim.Play("arbalet_idle_front");
        m_backAnim.Play("arbalet_idle_back");
        m_frontAnim.gameObject.transform.Find("bow_arrow").gameObject.SetActive(true);
        // Shows the build-time progressor as full.
        m_progressor.SetVals(1, 1);
    }

    /// <summary>
    /// Dead parts are ignored. A living part takes the base attack at distance 0 and returns one
    /// ammo. Blood sprays along the last aim direction, after LightingSegment has run it through
    /// GetAngle and SetAngle.
    /// </summary>
    public void DeadDamage(RagdollPart _part)
    {
        if (_part.isDead) return;

        base.Attack(_part, 0);

        this.ChangeState(S_AIM);
        m_ammo++;
        Combo.instance.AddBolt();

        Vector3 eulerAng = m_lastAim;

        float angle = LightingSegment.GetAngle(eulerAng);
        eulerAng = LightingSegment.SetAngle(eulerAng, angle);

        m_decalManager.SpawnAllBlood(_part, _part.transform.position, eulerAng, 1f, true);
    }

    /// <summary>
    /// Undoes the Dragon registration made in Start.
    /// </summary>
    private void OnDestroy()
    {
        Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
    }
}
