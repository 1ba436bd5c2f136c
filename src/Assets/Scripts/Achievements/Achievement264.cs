/*
 * Tracks six kinds of objects in shared lists that allow duplicates, each with add, remove and
 * membership checks; progress is the number of kinds holding at least one entry, and the
 * achievement completes when all six are present at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement264 : BaseAchievement
{
    public override void Init()
    {
        m_parts.Clear();
        m_fishes.Clear();
        m_monsters.Clear();
        m_goblins.Clear();
        m_bombs.Clear();
        m_spiders.Clear();

        m_curProgress = 0f;
        m_maxProgress = 6f;
    }
    /// <summary>
    /// Recomputed from scratch each frame, so removing the last entry of a kind lowers progress
    /// again.
    /// </summary>
    public override void Update()
    {
        m_curProgress = 0f;

        // Each kind adds 1 however many entries it holds; for example three fish and no spiders
        // give fish 1 and spiders 0.
        if (m_parts.Count > 0) { m_curProgress++; }
        if (m_fishes.Count > 0) { m_curProgress++; }
        if (m_monsters.Count > 0) { m_curProgress++; }
        if (m_bombs.Count > 0) { m_curProgress++; }
        if (m_goblins.Count > 0) { m_curProgress++; }
        if (m_spiders.Count > 0) { m_curProgress++; }

        if(m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void AddPart(RagdollPart part)
    {
        // Duplicates are kept; RemovePart removes a single occurrence per call.
        m_parts.Add(part);
    }
    public static void RemovePart(RagdollPart part)
    {
        m_parts.Remove(part);
    }

    public static void AddFish(Fish fish)
    {
        // Duplicates are kept, so a fish added twice needs two removals before its kind stops
        // counting.
        m_fishes.Add(fish);
    }
    public static void RemoveFish(Fish fish, bool all)
    {
        // This first Remove takes one occurrence; the loop below then takes another and returns
        // when all is false, or keeps removing every copy when all is true.
        m_fishes.Remove(fish);
        while (m_fishes.Remove(fish))
        {
            if (!all)
            {
                return;
            }
        }
    }
    public static bool HaveFish(Fish fish)
    {
        return m_fishes.Contains(fish);
    }

    public static void AddMonster(MonstroSensor monstro)
    {
        m_monsters.Add(monstro);
    }
    public static void RemoveMonster(MonstroSensor monstro, bool all)
    {
        // List.Remove returns false once no copy is left, ending the loop; with all false it stops
        // after one removal, with all true it removes every copy.
        while (m_monsters.Remove(monstro))
        {
            if (!all)
            {
                return;
            }
        }
    }
    public static bool HaveMonster(MonstroSensor monstro)
    {
        // True while at least one copy is listed.
        return m_monsters.Contains(monstro);
    }

    public static void AddGoblin(Goblin goblin)
    {
        m_goblins.Add(goblin);
    }
    public static void RemoveGoblin(Goblin goblin, bool all)
    {
        while (m_goblins.Remove(goblin))
        {
            if (!all)
            {
                return;
            }
        }
    }
    public static bool HaveGoblin(Goblin goblin)
    {
        return m_goblins.Contains(goblin);
    }

    public static void AddBomb(HM_Bomb bomb)
    {
        m_bombs.Add(bomb);
    }
    public static void RemoveBomb(HM_Bomb bomb, bool all)
    {
        while (m_bombs.Remove(bomb))
        {
            if (!all)
            {
                return;
            }
        }
    }
    public static bool HaveBomb(HM_Bomb bomb)
    {
        return m_bombs.Contains(bomb);
    }

    public static void AddSpider(GameObject spider)
    {
        m_spiders.Add(spider);
    }
    public static void RemoveSpider(GameObject spider, bool all)
    {
        while (m_spiders.Remove(spider))
        {
            if (!all)
            {
                return;
            }
        }
    }
    public static bool HaveSpider(GameObject spider)
    {
        return m_spiders.Contains(spider);
    }

    static List<Fish> m_fishes = new List<Fish>();
    static List<RagdollPart> m_parts = new List<RagdollPart>();
    static List<MonstroSensor> m_monsters = new List<MonstroSensor>();
    static List<Goblin> m_goblins = new List<Goblin>();
    static List<HM_Bomb> m_bombs = new List<HM_Bomb>();
    static List<GameObject> m_spiders = new List<GameObject>();
}
