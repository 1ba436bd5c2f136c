/*
 * Frost ray weapon: each attack runs the shared shot logic, then shows a ray reaching to the
 * nearest ragdoll part and slows the hit part and its connected parts; stopping the attack hides
 * the ray again.
 */
using System.Collections.Generic;
using UnityEngine;

public class Frostgun : BaseWeapon
{

    GameObject m_ray;

    public Frostgun()
    {

    }
    protected override void Start()
    {
        base.Start();

        m_weaponObj = gameObject.transform.Find("gun").gameObject;


        m_ray = m_weaponObj.transform.Find("ray").gameObject;

    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }
    protected override float Follow(RagdollPart _part)
    {
       return FollowAsFireWeapon(_part);
    }
    protected override void Attack(RagdollPart _part, float distance)
    {
        Shot(_part, distance, true);
        OnShot(_part, distance);

    }

    void OnShot(RagdollPart _part, float distance)
    {
        m_ray.SetActive(true);
        GameObject tmpPart = null;
        // With no ragdoll parts this start value stays, giving a 10000-unit ray.
        float tmpDist = 10000.0f;
        for (int i = 0; i < m_ragdollParts.Count; i++)
        {
            float dist = (m_ragdollParts[i].transform.position - gameObject.transform.position).magnitude;
            if (dist < tmpDist)
            {
                tmpDist = dist;
                tmpPart = m_ragdollParts[i].gameObject;
            }
        }
        m_ray.transform.localScale = new Vector3(tmpDist, m_ray.transform.localScale.y, 1);
        // Shifting by half the length keeps one end at the gun: distance 4 gives scale x 4 at
        // local x 2.
        m_ray.transform.localPosition = new Vector3(tmpDist / 2, m_ray.transform.localPosition.y, m_ray.transform.localPosition.z);

        _part.rigidbody.velocity = _part.rigidbody.velocity / 5;

        List<RagdollPart> tmpAr = _part.connectedPart;
        for (int i = 0; i < tmpAr.Count; i++)
        {
            // Uses the hit part's already divided velocity, so speed 10 becomes 2 on the hit part
            // and 0.4 on each connected part.
            tmpAr[i].rigidbody.velocity = _part.rigidbody.velocity / 5;
        }
    }

    protected override void StopAttaking()
    {
        base.StopAttaking();
        m_ray.SetActive(false);
    }

}
