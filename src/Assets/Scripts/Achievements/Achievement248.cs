/*
 * Sums the damage passed to Progress; Update completes the achievement once the total reaches
 * 1000, for example after ten calls of 100.
 */
using UnityEngine;

public class Achievement248 : BaseAchievement
{
    public override void Init()
    {
        m_damage = 0f;

        m_curProgress = 0f;
        m_maxProgress = 1000f;
    }
    public override void Update()
    {
        m_curProgress = m_damage;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(float dmg)
    {
        m_damage += dmg;
    }

    static float m_damage = 0;
}
