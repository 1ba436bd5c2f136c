/*
 * Keeps a counter raised by AddBomb and lowered by RemoveBomb, so progress is the current net
 * count; it completes when that reaches 40.
 */
using UnityEngine;

public class Achievement257 : BaseAchievement
{
    public override void Init()
    {
        m_bombs = 0;

        m_curProgress = 0f;
        m_maxProgress = 40f;
    }
    public override void Update()
    {
        m_curProgress = m_bombs;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddBomb()
    {
        m_bombs++;
    }
    /// <summary>
    /// Not clamped at zero.
    /// </summary>
    public static void RemoveBomb()
    {
        m_bombs--;
    }
    public static void Reset()
    {
        m_bombs = 0;
    }

    static int m_bombs = 0;
}
