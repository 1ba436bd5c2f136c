/*
 * Sums fire, ice and lightning damage, each clamped at 1000 as it is added, so reaching 3000 needs
 * the full 1000 of all three types.
 */
using UnityEngine;

public class Achievement293 : BaseAchievement
{
    public override void Init()
    {
        m_fireDmg = 0f;
        m_iceDmg = 0f;
        m_lightningDmg = 0f;

        m_curProgress = 0f;
        m_maxProgress = 3000f;
    }
    public override void Update()
    {
        m_curProgress = m_fireDmg + m_iceDmg + m_lightningDmg;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void ProgressFire(float dmg)
    {
        // Example: 900 fire plus 250 more gives Min(1150, 1000) = 1000, and further fire damage
        // then changes nothing.
        m_fireDmg = Mathf.Min(m_fireDmg + dmg, MAX_DAMAGE);
    }
    public static void ProgressIce(float dmg)
    {
        m_iceDmg = Mathf.Min(m_iceDmg + dmg, MAX_DAMAGE);
    }
    public static void ProgressLightning(float dmg)
    {
        m_lightningDmg = Mathf.Min(m_lightningDmg + dmg, MAX_DAMAGE);
    }

    static float m_fireDmg = 0;
    static float m_iceDmg = 0;
    static float m_lightningDmg = 0;
    const float MAX_DAMAGE = 1000f;
}
