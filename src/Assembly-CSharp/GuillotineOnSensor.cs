/*
 * Trigger that adds living Player-tagged ragdoll parts to the parent Guillotine's potential
 * targets on entry and removes them on exit; while that list is non-empty, the blade drops.
 */
using UnityEngine;

public class GuillotineOnSensor : MonoBehaviour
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
			m_guillotine.CanAttack(_collider.gameObject.GetComponent<RagdollPart>());
		}
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
		if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			m_guillotine.CanNotAttack(_collider.gameObject.GetComponent<RagdollPart>());
		}
    }
}
