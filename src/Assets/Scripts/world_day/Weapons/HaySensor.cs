/*
 * Trigger sensor under Hay. Living Player-tagged ragdoll parts that enter are added to Hay for
 * damage, parts that leave are removed, and sheep that enter advance an achievement.
 */
using UnityEngine;

public class HaySensor : MonoBehaviour
{

    private Hay m_hay;

    private void Start()
    {
        m_hay = transform.parent.GetComponent<Hay>();
    }

    private void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            m_hay.AddPart(_collider.gameObject.GetComponent<RagdollPart>());
        }

        if (_collider.gameObject.tag == "sheep")
        {
            Achievement200.Progress();
        }
    }

    void OnTriggerExit2D(Collider2D _collider)
    {
        // Exit does not check isDead, so a part that died inside is still removed.
        if (_collider.gameObject.tag == "Player")
        {
            m_hay.RemovePart(_collider.gameObject.GetComponent<RagdollPart>());
        }
    }
}
