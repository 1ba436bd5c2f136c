/*
 * Counts its lifetime down each frame and destroys its own GameObject once the remaining time
 * drops below zero.
 */
using System;
using UnityEngine;

public class SleevSelfdestroy : MonoBehaviour
{
    public float m_lifeTime = 0.5f;
    private bool m_dead;

    private void Start()
    {
    }
    
    private void Update()
    {
        if (this.m_dead)
        {
            return;
        }

		m_lifeTime -= Time.deltaTime;

		if (m_lifeTime < 0f)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
    }

    public bool IsDead()
    {
        return this.m_dead;
    }
}
