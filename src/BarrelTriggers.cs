/*
 * Passes EndActivate to the Barrel two parents up, launching it with Go(true).
 */
using UnityEngine;

public class BarrelTriggers : MonoBehaviour
{
    private Barrel m_barrel;

    private void Start()
    {
        m_barrel = base.transform.parent.parent.gameObject.GetComponent<Barrel>();
    }

    public void EndActivate()
    {
        m_barrel.Go(true);
    }
}
