/*
 * Calls CakeOnFloor on the parent for the first collider that has a RagdollPart; m_done blocks
 * every later contact.
 */
using UnityEngine;

public class CupcakealitySensor : MonoBehaviour
{
    private bool                        m_done = false;
    void OnTriggerEnter2D(Collider2D collision)
    {
        RagdollPart part = collision.gameObject.GetComponent<RagdollPart>();

        if (part != null && !m_done)
        {
            m_done = true;
            GetComponentInParent<Cupcakeality>().CakeOnFloor();
        }
    }
}
