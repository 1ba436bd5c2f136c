/*
 * Update only compares progress with 1, and this class has no method that raises it.
 */
using UnityEngine;

public class Achievement240 : BaseAchievement
{
    public override void Init()
    {
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update()
    {
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }
}
