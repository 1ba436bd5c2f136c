/*
 * Relays Animator events on the goblin's animation child to the Goblin component on a parent
 * object.
 */
using UnityEngine;

public class GoblinAttackEvent : MonoBehaviour
{
    Goblin m_goblin;

    void Start()
    {
        m_goblin = GetComponentInParent<Goblin>();
    }

    public void Attack()
    {
        m_goblin.AttackTarget();
    }

    public void SwimUpImpulse()
    {
        m_goblin.SwimUpImpulse();
    }
}
