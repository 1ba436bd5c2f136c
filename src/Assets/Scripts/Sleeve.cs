/*
 * An ejected shell that fades its sprite to transparent over its lifetime and then marks itself
 * dead. In hand mode it destroys itself; otherwise Shotgun's Update removes it through IsDead.
 */
using System;
using UnityEngine;

public class Sleeve : MonoBehaviour
{
    private void Start()
    {
        this.m_art = base.transform.Find("art").GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        if (this.m_dead)
        {
            return;
        }
        
        m_lifeTime -= Time.deltaTime;
        if (this.m_lifeTime < 0f)
        {
            this.m_lifeTime = 0f;
            this.m_dead = true;

            if (GameMode.IsHandMode())
                UnityEngine.Object.Destroy(base.gameObject);
        }
        if (this.m_art != null)
        {
            // Alpha is the remaining time over 0.5 s, so 0.25 s left gives 0.5.
            this.m_art.color = new Color(1f, 1f, 1f, m_lifeTime / m_maxLifeTime);
        }
    }

    public bool IsDead()
    {
        return this.m_dead;
    }

    private const float m_maxLifeTime = 0.5f;

    private SpriteRenderer m_art;

    public float m_lifeTime = 0.5f;

    private bool m_dead;
}
