/*
 * Ballista weapon: Attack triggers the "attack" animation, stores the target part's position and
 * stops following ragdoll parts. CreateBullet is called separately (BallistaAnimScript.Fire calls
 * it) and spawns a bullet at the muzzle aimed at that stored position. Reload and BuildingMode
 * resume following and trigger "reload"; Reload also spends one ammo and updates the progress
 * ring, while BuildingMode destroys every bullet spawned so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ballista : BaseWeapon
{
    [SerializeField, Space(20)]
    GameObject m_bullet;
    Animator m_anim;
    [SerializeField]
    float m_bulletForce = 300f;
    List<GameObject> m_bullets = new List<GameObject>();

	private CircleProgressor m_progressor;



    protected override void Start()
    {
        base.Start();
        m_weaponObj = gameObject.transform.Find("m_ballista").gameObject;
        m_anim = m_weaponObj.transform.Find("m_ballista/m_ballista_anim").GetComponent<Animator>();
		m_progressor = GetComponentInChildren<CircleProgressor>();
    }

    protected override void Attack(RagdollPart _part, float distance)
    {
        OnShot(_part);
        m_needFollowRagdollParts = false;
    }

    Vector3 m_targetPos = Vector3.zero;

    void OnShot(RagdollPart _part)
    {
        m_anim.SetTrigger("attack");
        // The position is captured now, so the bullet later aims where the part was at trigger
        // time, not where it is at spawn.
        m_targetPos = _part.GetPosition();
    }

    public void CreateBullet()
    {
        GameObject obj = Instantiate(m_bullet) as GameObject;
        obj.SetActive(true);
        obj.name = "ballistaBullet";
        float angle = GetAngle(gameObject.transform.position, m_targetPos);
        // The muzzle sits 0.9 units along the weapon's local x axis.
        obj.transform.position = m_weaponObj.transform.TransformPoint(new Vector3(0.9f, 0f, 0f));
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        Vector2 shootDir = new Vector2(m_targetPos.x - obj.transform.position.x, m_targetPos.y - obj.transform.position.y);

        shootDir.Normalize();

        Vector3 local = m_weaponObj.transform.localEulerAngles;
        // The bullet's z rotation matches the shot direction; for example, a direction of (0, 1)
        // gives 90 degrees.
        local.z  = Mathf.Atan2(shootDir.y, shootDir.x) * Mathf.Rad2Deg;
        obj.transform.eulerAngles = local;

        obj.GetComponent<BallistaBullet>().AddForce(shootDir * 300);
        obj.GetComponent<BallistaBullet>().SetBallista(this);
        // Tracked so BuildingMode can destroy all live bullets.
        m_bullets.Add(obj);
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        m_bullets.ForEach(x => Destroy(x));
        m_bullets.Clear();
        m_needFollowRagdollParts = true;
        m_anim.SetTrigger("reload");
    }

    public void Reload()
    {
        ChangeState(2);
        m_needFollowRagdollParts = true;
        m_anim.SetTrigger("reload");
	    m_ammo--;
	    m_progressor.SetVals(m_ammo, m_maxAmmo);
    }

    public float bulletForce
    {
        get { return m_bulletForce; }
    }
}
