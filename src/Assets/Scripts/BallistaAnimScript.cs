/*
 * Forwards Fire to the parent Ballista, which spawns a bullet.
 */
using UnityEngine;

public class BallistaAnimScript : MonoBehaviour
{
    Ballista m_ballista;

    void Start()
    {
        m_ballista = GetComponentInParent<Ballista>();
    }

    public void Fire()
    {
        m_ballista.CreateBullet();
    }

}
