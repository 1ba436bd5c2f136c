/*
 * Sets five shared flags through static calls and completes when all five are set; progress counts
 * the raised flags, from 0 to 5.
 */
using UnityEngine;

public class Achievement265 : BaseAchievement
{
    /// <summary>
    /// Countdown in Update calls: -1 means idle, and Init arms it with 2.
    /// </summary>
    int m_reset = -1;

    public override void Init()
    {
        m_reset = 2;
    }

    private void Reset()
    {
        m_fish = false;
        m_spider = false;
        m_bomb = false;
        m_monster = false;
        m_goblin = false;

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }

    public override void Update()
    {
        // Init sets 2, the first Update lowers it to 1, the second to 0, which runs Reset and
        // parks it at -1; flags raised before that second Update are cleared, and m_maxProgress
        // only gets 5 there.
        if(m_reset > 0)
        {
            m_reset--;
            if(m_reset == 0)
            {
                Reset();
                m_reset = -1;
            }
        }

        m_curProgress = 0f;
        if(m_fish) { m_curProgress++; }
        if (m_spider) { m_curProgress++; }
        if (m_bomb) { m_curProgress++; }
        if (m_monster) { m_curProgress++; }
        if (m_goblin) { m_curProgress++; }

        if(m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Fish()
    {
        m_fish = true;
    }
    public static void Bomb()
    {
        m_bomb = true;
    }
    public static void Spider()
    {
        m_spider = true;
    }
    public static void Monster()
    {
        m_monster = true;
    }
    public static void Goblin()
    {
        m_goblin = true;
    }

    static bool m_fish = false;
    static bool m_spider = false;
    static bool m_bomb = false;
    static bool m_monster = false;
    static bool m_goblin = false;
}
