/*
 * Counts Player-tagged colliders inside this trigger. It clears
 * DestroyerModeRecords.instance.isFlight while any are inside and sets it again once all have
 * left.
 */
using UnityEngine;

public class ContactWithRagdoll : MonoBehaviour
{

    int m_partsOnWall;

    void OnTriggerEnter2D(Collider2D _collision)
    {
        if (_collision.gameObject.tag == "Player")
        {
            m_partsOnWall++;
        }
        // Checked on every enter, so the flag is cleared only when the count is exactly one.
        if(m_partsOnWall == 1)
        {
            if (DestroyerModeRecords.instance)
            {
                DestroyerModeRecords.instance.isFlight = false;
            }
        }
    }
    void OnTriggerExit2D(Collider2D _collision)
    {
        if (_collision.gameObject.tag == "Player")
        {
            m_partsOnWall--;
        }
        if (m_partsOnWall == 0)
        {
            if (DestroyerModeRecords.instance)
            {
                DestroyerModeRecords.instance.isFlight = true;
            }
        }
    }
}
