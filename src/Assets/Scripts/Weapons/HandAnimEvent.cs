/*
 * Animation event hook: Attack makes the parent Hand create its bullet.
 */
using UnityEngine;

public class HandAnimEvent : MonoBehaviour {
    private Hand m_hand;
    void Start()
    {
        m_hand = GetComponentInParent<Hand>();
    }

    public void Attack()
    {
        m_hand.CreateBullet();
    }
}
