/*
 * The shot is tied to the animation: Attack only pays and starts the attack animation, and Update
 * applies the hit once the AttackEnded component reports the animation has finished. The hit
 * damages the current target, spawns blood and muzzle particles, plays the sound and ejects a
 * shell. Update also destroys muzzle particle systems once they stop playing. Shells are capped at
 * 50, with the oldest destroyed first.
 */
using UnityEngine;
using System.Collections.Generic;
public class HM_Shotgun : HM_BaseRangedWeapon 
{
    // PRIVATE STATIC
    private static int m_maxCountOfSleeves = 50;

    // PUBLIC
    public GameObject           m_sleevePref = null;
    public GameObject           m_shootFX = null;

    // PROTECTED
    Transform                   m_sleevePoint = null;
     Transform                  m_shotFX_pos = null;
     protected AttackEnded              m_attackEnded = null;
    Transform                   m_sleevPos = null;

    private bool                m_inDelay;

    List<GameObject>            m_arrSleeves = new List<GameObject>();
    List<ParticleSystem>        m_arrShootAnim = new List<ParticleSystem>();

    // PROTECTED FUNCS
    protected override void Start()
    {
        base.Start();
        m_sleevePoint = transform.Find("anim_holder/sleevePoint");
        m_shotFX_pos = transform.Find("shotgun_animation/shotFX_pos");
        m_attackEnded = transform.Find("shotgun_animation").GetComponent<AttackEnded>();
        m_sleevPos = transform.Find("sleevPos");
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // IsEnded is reset at once, so one finished animation gives one hit. While waiting,
        // m_currAttackDelay is held at zero, so the cooldown only runs after the shot lands.
        if(m_attackEnded.IsEnded())
        {
            m_attackEnded.Reset();
            CreateShootAnim();

            m_ragdoll.DealDamage(m_target.GetPartType(),
                                 m_damage,
                                 (int)(ItemType.items_firearm),
                                 transform.right * 0.5f);
            
            GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(m_target, m_target.GetPosition(), m_aim, 0.75f, true, true);

            // Box parts do not count toward Achievement234.
            if (!m_target.IsBoxPartType())
            {
                Achievement234.Progress();
            }

            GetComponentInChildren<Animator>().SetBool("attack", false);
            
            base.Attack();

            WeaponSound.PlayShootgun(_audioSource, 0.9f);
            m_inDelay = false;
            CreateSleeves();
        }
        else if(m_inDelay)
            m_currAttackDelay = 0;

        // Removes muzzle effects whose particle system has stopped; --i rechecks the shifted
        // index.
        for (int i = 0; i < m_arrShootAnim.Count; ++i)
        {
            if(!m_arrShootAnim[i].isPlaying)
            {
                Destroy(m_arrShootAnim[i].gameObject);
                m_arrShootAnim.RemoveAt(i);
                --i;
                continue;
            }
        }
    }

    protected override void Attack()
    {
        if(IsCanBeBought())
        {
            // Checks affordability, then the attack gate, then pays, so a blocked attack costs
            // nothing. m_inDelay keeps the cooldown at zero until Update lands the hit.
            if(!isCanAttack())
                return;
            Buy();

            Debug.Log("Attack");
            GetComponentInChildren<Animator>().SetBool("attack", true);

            m_inDelay = true;
        }
    }

    void CreateShootAnim()
    {
        GameObject shootPref = GameObject.Instantiate(m_shootFX);
        shootPref.transform.position = m_shotFX_pos.position;
        m_arrShootAnim.Add(shootPref.GetComponent<ParticleSystem>());
        // Aligns the effect's x axis with the barrel, so the particles follow the shot direction.
        shootPref.transform.right = transform.right;        
    }

    void CreateSleeves()
    {
        GameObject sleevePref = GameObject.Instantiate(m_sleevePref);
        
        // At the cap the oldest shell is destroyed, so the list holds at most 50.
        if(m_arrSleeves.Count == m_maxCountOfSleeves)
        {               
            Destroy(m_arrSleeves[0]);
            m_arrSleeves.RemoveAt(0);
        }
        
        m_arrSleeves.Add(sleevePref);

        sleevePref.transform.position = m_sleevPos.position;

        sleevePref.GetComponent<Sleeve>().m_lifeTime = 3.0f;
        
        Rigidbody2D sleeveBody = sleevePref.GetComponent<Rigidbody2D>();
        
        // Backward and upward impulse in the weapon frame. The int overload Random.Range(1, 2)
        // always returns 1, and the spin is 500 to 999 degrees per second.
        Vector3 sleeveForce = transform.TransformVector(
            new Vector3(Random.Range(-0.2f, -1f),
                        Random.Range(1, 2)));
        
        sleeveBody.AddForce(sleeveForce, ForceMode2D.Impulse);
        sleeveBody.angularVelocity = Random.Range(500, 1000);
    }
}
