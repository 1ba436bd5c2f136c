using UnityEngine;

/// <summary>
/// Relay from the swatter object to the MElectricality found on a parent.
/// </summary>
public class MElectricalitySwatterAnim : MonoBehaviour
{
    private MElectricality m_electricality;
    // Start is called before the first frame update
    void Start()
    {
        m_electricality = GetComponentInParent<MElectricality>();
    }

    public void SlowDownTime()
    {
        m_electricality.SlowDownTime();
    }

    public void BreakBody()
    {
        m_electricality.BreakBody();
    }
}
