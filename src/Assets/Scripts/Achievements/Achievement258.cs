/*
 * Tracks distinct goblins, fish and monster objects in three shared lists, each added once and
 * removable again; Update caps each list's contribution at 2, so completion at 6 needs two of
 * every kind at the same moment.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement258 : BaseAchievement
{
    public override void Init()
    {
        m_goblins.Clear();
        m_fishes.Clear();
        m_monsters.Clear();

        m_curProgress = 0f;
        m_maxProgress = 6f;
    }
    /// <summary>
    /// Example: 5 goblins, 1 fish and 0 monsters give 2 + 1 + 0 = 3.
    /// </summary>
    public override void Update()
    {
        m_curProgress = 0f;
        m_curProgress += Mathf.Min(m_goblins.Count, MAX_COUNT);
        m_curProgress += Mathf.Min(m_fishes.Count, MAX_COUNT);
        m_curProgress += Mathf.Min(m_monsters.Count, MAX_COUNT);

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }
    
    public static void AddGoblins(Goblin goblin)
    {
        // The Contains check keeps one object from counting twice.
        if (!m_goblins.Contains(goblin))
        {
            m_goblins.Add(goblin);
        }
    }
    public static void RemoveGoblins(Goblin goblin)
    {
        m_goblins.Remove(goblin);
    }    
    public static void AddFish(Fish fish)
    {
        if (!m_fishes.Contains(fish))
        {
            m_fishes.Add(fish);
        }
    }
    public static void RemoveFish(Fish fish)
    {
        m_fishes.Remove(fish);
    }
    public static void AddMonster(GameObject monster)
    {
        if (!m_monsters.Contains(monster))
        {
            m_monsters.Add(monster);
        }
    }
    public static void RemoveMonster(GameObject monster)
    {
        m_monsters.Remove(monster);
    }

    /// <summary>
    /// Clears the same lists as Init but leaves the progress fields alone.
    /// </summary>
    public static void Reset()
    {
        m_fishes.Clear();
        m_monsters.Clear();
        m_goblins.Clear();
    }

    /// <summary>
    /// Per-category cap applied in Update; the list sizes themselves are not limited.
    /// </summary>
    private const int MAX_COUNT = 2;
    
    static List<Goblin> m_goblins = new List<Goblin>();
    static List<Fish> m_fishes = new List<Fish>();
    static List<GameObject> m_monsters = new List<GameObject>();
}
