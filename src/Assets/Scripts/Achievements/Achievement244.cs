/*
 * Keeps a list of spiders added by Inc and removed by Dec; Update sets progress to how many are
 * listed and completes at five.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement244 : BaseAchievement
{
    public override void Init()
    {
        m_spiders.Clear();

        m_curProgress = 0f;
        m_maxProgress = 5f;
    }
    public override void Update()
    {
        m_curProgress = m_spiders.Count;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Inc(Spider spider)
    {
        // The Contains check counts a spider once, however often Inc is called for it.
        if (!m_spiders.Contains(spider))
        {
            m_spiders.Add(spider);
        }
    }
    public static void Dec(Spider spider)
    {
        m_spiders.Remove(spider);
    }

    static List<Spider> m_spiders = new List<Spider>();
}
