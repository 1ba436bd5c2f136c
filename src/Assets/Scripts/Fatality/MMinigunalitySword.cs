/*
 * Sword trigger that, on its first contact with a Player ragdoll part of type 6, 7 or 8, calls
 * BreakBody on the parent MMinigunality; m_bodyBreak then ignores every later contact.
 */
using UnityEngine;

public class MMinigunalitySword : MonoBehaviour
{
    private bool m_bodyBreak;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(m_bodyBreak)
        {
            return;
        }
        if(collision.tag == "Player")
        {
            if(collision.GetComponent<RagdollPart>().GetPartType() == 6
                || collision.GetComponent<RagdollPart>().GetPartType() == 7
                || collision.GetComponent<RagdollPart>().GetPartType() == 8)
            {
                m_bodyBreak = true;
                GetComponentInParent<MMinigunality>().BreakBody();
            }
        }
    }
}
