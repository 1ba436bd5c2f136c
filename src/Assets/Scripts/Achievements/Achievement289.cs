/*
 * Counts goblin, fish and monster events in three uncapped counters; Update caps each at VAL = 4,
 * so completion at 12 needs four of each kind.
 */
using UnityEngine;

public class Achievement289 : BaseAchievement
{
    const int VAL = 4;
    public override void Init()
    {
        m_goblins = 0;
        m_fishes = 0;
        m_monsters = 0;


        m_curProgress = 0f;
        m_maxProgress = VAL * 3f;
    }
    public override void Update()
    {
        // Example: 6 goblins, 4 fish and 1 monster give 4 + 4 + 1 = 9.
        m_curProgress = Mathf.Min(m_goblins, VAL) + Mathf.Min(m_fishes, VAL) + Mathf.Min(m_monsters, VAL);

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void ProgressGoblins()
    {
        m_goblins++;
    }
    public static void ProgressFishes()
    {
        m_fishes++;
    }
    public static void ProgressMonsters()
    {
        m_monsters++;
    }

    static int m_goblins = 0;
    static int m_fishes = 0;
    static int m_monsters = 0;
}
