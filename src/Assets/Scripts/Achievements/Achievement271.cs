/*
 * Completes when damage within a sliding window reaches 1000: up to three closed one-second
 * buckets plus the damage still collecting in the current second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement271 : BaseAchievement
{
    float m_time;

    public override void Init()
    {
        m_damage = 0f;
        m_damages.Clear();

        m_curProgress = 0f;
        m_maxProgress = 1000f;
    }
    public override void Update()
    {
        // m_time is not reset by Init; starting at 0, the first Update closes a bucket at once.
        // Example: buckets 300, 400 and 200 plus 150 still open give 1050.
        m_time -= Time.deltaTime;
        if(m_time < 0f)
        {
            m_time += 1f;
            m_damages.Add(m_damage);
            m_damage = 0f;
            if (m_damages.Count > 3)
            {
                m_damages.RemoveAt(0);
            }
        }

        m_curProgress = 0f;
        foreach (var item in m_damages)
        {
            m_curProgress += item;
        }
        m_curProgress += m_damage;

         if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(float dmg)
    {
        m_damage += dmg;
    }

    static float m_damage = 0f;
    static List<float> m_damages = new List<float>();
}
