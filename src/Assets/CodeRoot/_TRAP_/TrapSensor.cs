/*
 * Passes each living Player part that enters this trigger to the parent Trap's StartAttack, which
 * decides whether to fire.
 */
using UnityEngine;

public class TrapSensor : MonoBehaviour
{
    Trap m_trap;
	
    void Start()
    {
        m_trap = GetComponentInParent<Trap>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player" && collision.gameObject.GetComponent<RagdollPart>().isDead == false)
        {
            m_trap.StartAttack(collision.gameObject.GetComponent<RagdollPart>());
        }
    }
}
