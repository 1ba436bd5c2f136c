/*
 * A BaseWeapon whose hit pulls every ragdoll part in m_ragdollParts toward the weapon, with an
 * impulse that weakens as distance grows.
 */
using UnityEngine;

public class Absorb : BaseWeapon {
	
    public Absorb() {
    }

    protected override void Start () {
        base.Start();
    }
	
	protected override void FixedUpdate () {
        base.FixedUpdate();
	}

    protected void OnShot(RagdollPart _part) {
        for (int i = 0; i < m_ragdollParts.Count; i++) {
            float dist = (gameObject.transform.position - m_ragdoll.mainBody.GetPosition()).sqrMagnitude;
            // Strength is 1500 over the squared distance d from the weapon to the main body,
            // capped at 100, and the impulse is that divided by 20. For example, d = 30 gives 50
            // and an impulse of 2.5, and any d under 15 gives 5. Every part gets the same push.
            float mult = 1 * (1500/dist);
            if (mult > 100) {
                mult = 100;
            }
            Debug.Log(mult);
            Vector2 dir = (gameObject.transform.position - m_ragdoll.mainBody.GetPosition()).normalized;
            Vector2 force = dir * mult;
            m_ragdollParts[i].rigidbody.AddForce(force / 20, ForceMode2D.Impulse);
        }
    }

    protected override void Attack(RagdollPart _part, float distance) {
        Shot(_part, distance, true);
        OnShot(_part, distance);
    }
}
