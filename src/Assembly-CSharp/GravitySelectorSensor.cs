/*
 * Trigger that fires the parent GravitySelector when a living Player-tagged ragdoll part enters or
 * stays in it; since On ignores calls while working or reloading, a part that stays inside fires
 * it again once the cycle ends.
 */
using UnityEngine;

public class GravitySelectorSensor : MonoBehaviour
{
    GravitySelector m_gravSelector;

    private void Start()
    {
        m_gravSelector = GetComponentInParent<GravitySelector>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            m_gravSelector.On();
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && !collision.gameObject.GetComponent<RagdollPart>().isDead)
        {
            m_gravSelector.On();
        }
    }
}
