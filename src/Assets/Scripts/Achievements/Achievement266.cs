/*
 * Sums damage from the static Progress calls and completes at 1500; the static Reset zeroes only
 * the damage total, leaving m_completed as it is.
 */
using UnityEngine;

public class Achievement266 : BaseAchievement
{
    public override void Init()
    {
        m_damage = 0f;

        m_curProgress = 0f;
        m_maxProgress = 1500f;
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
    public static void Reset()
    {
        m_damage = 0f;
    }

    static float m_damage = 0;
}
