/*
 * Each permitted and paid Attack damages the current target part, sprays blood, triggers the
 * attack animation and plays the minigun sound. CreateSleeve spawns an ejected shell with a random
 * impulse and keeps at most 50 alive. Update drops entries that were destroyed elsewhere or whose
 * Sleeve reports dead.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_Minigun : HM_BaseRangedWeapon 
{
    // PRIVATE STATIC
    private static int m_maxCountOfSleeves = 50;

    // PUBLIC
    public GameObject   m_sleevePref = null;
    
    Transform           m_sleevePoint = null;

    List<GameObject>    m_arrSleeves = new List<GameObject>();

    // PROTECTED FUNCS
    protected override void Start()
    {
        base.Start();
        m_sleevePoint = transform.Find("anim_holder/sleevePoint");
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Decrementing i after RemoveAt rechecks the index that now holds the next element.
        for (int i = 0; i < m_arrSleeves.Count; ++i)
        {
            if (m_arrSleeves[i] == null)
            {
                m_arrSleeves.RemoveAt(i);
                --i;

                continue;
            }

            Sleeve sleeve = m_arrSleeves[i].GetComponent<Sleeve>();

            if(sleeve.IsDead())
            {
                Destroy(m_arrSleeves[i]);
                m_arrSleeves.RemoveAt(i);
                --i;
            }
        }
        
    }

    protected override void Attack()
    {
        // Order matters: affordability first, then the attack gate, then payment, so nothing is
        // charged when the weapon cannot fire.
        if(IsCanBeBought())
        {
            if(!isCanAttack())
                return;

            Buy();

            base.Attack();

            m_ragdoll.DealDamage(m_target.GetPartType(),
                                 m_damage,
                                 (int) (ItemType.items_minigun),
                                 transform.right * 0.5f);

            GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(m_target, m_target.GetPosition(), m_aim, 0.5f, true, true);
            GetComponentInChildren<Animator>().SetTrigger("attack");

            WeaponSound.PlayMinigun(_audioSource, 1f);
        }
    }

    public void CreateSleeve()
    {
       GameObject sleevePref = GameObject.Instantiate(m_sleevePref);

       Sleeve sleeve = sleevePref.GetComponent<Sleeve>();

       sleeve.m_lifeTime = 3.0f;
        
        // At the cap the oldest shell is destroyed first, so the list never exceeds 50.
        if(m_arrSleeves.Count == m_maxCountOfSleeves)
        {
          
            Destroy(m_arrSleeves[0]);
            m_arrSleeves.RemoveAt(0);
        }

        m_arrSleeves.Add(sleevePref);
        
        sleevePref.transform.position = m_sleevePoint.transform.position;

        BaseWeapon.SetLayerRecursively(sleevePref, "bullet_ignore_ragdoll");

        Rigidbody2D sleeveBody = sleevePref.GetComponent<Rigidbody2D>();

        // The impulse is in the weapon's local frame: x between -1 and -0.2 pushes the shell
        // backward. Random.Range(1, 2) is the int overload with an exclusive max, so the upward
        // part is always 1.
        Vector3 sleeveForce = transform.TransformVector(
                                  new Vector3(Random.Range(-0.2f, -1f),
                                           Random.Range(1, 2)));
        
        sleeveBody.AddForce(sleeveForce, ForceMode2D.Impulse);
        // Int overload, so the spin is 500 to 999 degrees per second.
        sleeveBody.angularVelocity = Random.Range(500, 1000);
    }
}
