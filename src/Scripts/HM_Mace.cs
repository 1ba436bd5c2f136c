/*
 * Drives a flail-like weapon whose holder joint follows the mouse. The ball child reports hits
 * through DealDamage, which applies damage scaled by impact speed and then holds the struck
 * ragdoll parts with hinge joints for one second. During that hold, Update deals periodic damage
 * to every held part. When the timer runs out, ResetHold frees the joints, clears the parts and
 * restarts the attack cooldown. The hold is shared with the ragdoll through AddHoldingWeapon and
 * RemoveHoldingWeapon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HM_Mace : HM_BaseWeapon
{
    private float m_currPeriodicDamageDelay;
    private TargetJoint2D m_targetJoint;
    private bool m_inHold; // mace held parts or not
    private GameObject m_ball;
    /// <summary>
    /// Running sum of hit factors and a hit count, used only for the average printed in the debug
    /// log.
    /// </summary>
    private float totalMags;
    private float totalMagn;
    public float m_periodicDamage = 5f;
    public float m_periodicDamageDelay = 0.2f;
    private List<RagdollPart> m_parts = new List<RagdollPart>();
    private List<HingeJoint2D> m_joints = new List<HingeJoint2D>();
    /// <summary>
    /// Seconds left in the current hold; DealDamage sets it to 1 when a hold starts.
    /// </summary>
    private float m_holdTime = -1f;

    // PROTECTED FUNCS
    protected override void Start()
    {
        base.Start();
        m_targetJoint = transform.Find("holder").GetComponent<TargetJoint2D>();
        m_ball = transform.Find("bulava1").gameObject;
    }

    protected override void Update()
    {
        base.Update();
        // The holder's TargetJoint2D is pulled toward the cursor every frame, so the mace is swung
        // with the mouse.
        Vector2 mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
        m_targetJoint.target = mousePos;
        if (m_inHold)
        {
            m_holdTime -= Time.deltaTime;
            m_currPeriodicDamageDelay -= Time.deltaTime;
            // With the default 0.2 s delay and a 1 s hold, this fires about five times per hold,
            // each time dealing m_periodicDamage to every held part.
            if (m_currPeriodicDamageDelay < 0)
            {
                m_currPeriodicDamageDelay = m_periodicDamageDelay;

                foreach (var src in m_parts)
                {
                    src.GetRagdoll().DealDamage(src.GetPartType(),
                                           m_periodicDamage, (int)ItemType.items_mace, default(Vector2), false, null, 0);
                }

                
            }

            if (m_holdTime < 0)
                ResetHold();
        }
    }

    //PUBLIC FUNCS
    public void DealDamage(RagdollPart part, float magnitude)
    {
        if (!IsCanBeBought())
            return;
        
        // A direct hit lands only once the cooldown exceeds m_attackDelay; ResetHold sets it back
        // to zero, so the cooldown restarts when a hold ends.
        if (m_currAttackDelay > m_attackDelay)
        {
            Buy();
            // Scales damage by impact speed: a relative speed of 8.5 gives 0.5, so half of
            // m_damage. The ball only reports speeds above 5.
            float hitPercentage = magnitude/17;
            totalMagn += hitPercentage;
            totalMags++;
            float damage = m_damage * hitPercentage;
            Debug.Log("mult: " + hitPercentage + " avarage: " + totalMagn / totalMags);

            Ragdoll target = Game.instance.GetRagdoll();
            // Direct damage is skipped while a hold is active, so held parts take only the
            // periodic damage.
            if (target != null && !m_inHold)
            {
                target.DealDamage(part.GetPartType(), damage, (int)ItemType.items_mace, default(Vector2), false, gameObject, 0);
                SoundManager.PlayHookAttach(0.8f);
            }
            if (!m_inHold && !target.isHanging)
            {
                m_holdTime = 1f;
                m_currPeriodicDamageDelay = m_periodicDamageDelay;
                m_inHold = true;
				// Box parts do not register the mace with the ragdoll as a holding weapon.
				if (!part.IsBoxPartType())
					target.AddHoldingWeapon(this.GetComponent<BaseWeapon>());
            }
            Vector3 velocity = m_ball.GetComponent<Rigidbody2D>().velocity;
            GameObject.Find("DecalManager").GetComponent<DecalManager>().
										 SpawnAllBlood(part, part.transform.position, velocity, 1f, true, true);
        }

        // This runs even when the cooldown has not passed, so each further part touched during a
        // hold is hooked too, once per part.
        if (m_inHold && !m_parts.Contains(part))
        {
            AddPart(part);
        }
    }

    void AddPart(RagdollPart part)
    {
        m_parts.Add(part);

        // The hinge joins the ball to the part's body with a ±1 degree limit, so the part stays
        // almost rigid against the ball. It is kept in m_joints so RemoveJoints can undo it.
        var hj = m_ball.AddComponent<HingeJoint2D>() as HingeJoint2D;

        if (hj)
        {
            hj.connectedBody = part.GetComponent<Rigidbody2D>();

            JointAngleLimits2D limits;
            limits = new JointAngleLimits2D {min = -1, max = 1};
            hj.limits = limits;
            hj.useLimits = true;
            hj.enabled = true;
            part.GetComponent<RagdollPart>().hooked = true;
            m_joints.Add(hj);
        }
    }

    public void RemoveJoints()
    {
        // The increment leaves i at zero, so each pass takes the first joint, clears its part's
        // hooked flag and destroys it, until the list is empty.
        for (int i = 0; i < m_joints.Count; i--, i++)
        {
            var joint = m_joints[i];
            joint.connectedBody.GetComponent<RagdollPart>().hooked = false;
            m_joints.Remove(joint);
            Destroy(joint);
        }
    }

    public void ResetHold()
    {
        RemoveJoints();
        m_parts.Clear();
        m_inHold = false;
        m_currAttackDelay = 0;
        if (Game.instance.GetRagdoll())
        {
            Game.instance.GetRagdoll().RemoveHoldingWeapon(this.GetComponent<BaseWeapon>());
        }
    }

    public bool isInHold
    {
        get { return m_inHold; }
    }

    /// <summary>
    /// Removes the mace from the ragdoll's holding weapons on destruction, as ResetHold does.
    /// </summary>
    void OnDestroy()
    {
        if (Game.instance && Game.instance.GetRagdoll())
        {
            Game.instance.GetRagdoll().RemoveHoldingWeapon(GetComponent<BaseWeapon>());
        }
    }
}
