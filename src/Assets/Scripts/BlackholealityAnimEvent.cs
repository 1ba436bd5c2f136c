/*
 * Forwards animation events from this child object to the Blackholeality component on its parent.
 */
using UnityEngine;

public class BlackholealityAnimEvent : MonoBehaviour
{
    private Blackholeality m_blackholeality;

    private void Start()
    {
        // Needs a Blackholeality on the direct parent; the event methods use this reference.
        m_blackholeality = transform.parent.gameObject.GetComponent<Blackholeality>();
    }

    private void Update()
    {

    }

    public void StartTear()
    {
        m_blackholeality.StartTear();
    }

    public void EndTear()
    {
        m_blackholeality.EndTear();
    }
}
