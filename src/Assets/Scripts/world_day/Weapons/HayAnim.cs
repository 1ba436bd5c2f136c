/*
 * Animation-event receiver under the hay that re-arms the parent Hay's hit animation.
 */
using UnityEngine;

public class HayAnim : MonoBehaviour
{
    private Hay m_hay;

    private void Start()
    {
        m_hay = transform.parent.GetComponent<Hay>();
    }

    private void Update()
    {

    }

    public void CanPlayHit()
    {
        m_hay.canPlayHitAnim = true;
    }
}
