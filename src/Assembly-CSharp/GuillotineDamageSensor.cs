/*
 * Trigger that reports living Player-tagged ragdoll parts to the parent Guillotine as they enter
 * and leave, so DealDamage knows what to hit when the blade reaches the bottom.
 */
using UnityEngine;

public class GuillotineDamageSensor : MonoBehaviour
{
    Guillotine m_guillotine;

    void Start()
    {
        m_guillotine = transform.parent.gameObject.GetComponent<Guillotine>();
    }

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            m_guillotine.AddPart(_collider.gameObject.GetComponent<RagdollPart>());
        }
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            m_guillotine.RemovePart(_collider.gameObject.GetComponent<RagdollPart>());
        }
    }
}
