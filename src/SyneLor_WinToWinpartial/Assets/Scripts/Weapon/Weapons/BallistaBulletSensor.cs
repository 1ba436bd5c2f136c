/*
 * Relays trigger contacts on a bullet's child collider to the BallistaBullet above it, reporting
 * wall hits and Player hits, and looks that bullet up again if a trigger fires before Start.
 */
using UnityEngine;

public class BallistaBulletSensor : MonoBehaviour
{

    private BallistaBullet m_ballistaBullet;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        m_ballistaBullet = transform.GetComponentInParent<BallistaBullet>();
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_ballistaBullet == null)
        {
            Init();
        }
        if (collision.tag == "walls")
        {
            m_ballistaBullet.HitWall();
        }

        if (collision.tag == "Player")
        {
            m_ballistaBullet.HitPlayer(collision.gameObject);
        }
    }
}
