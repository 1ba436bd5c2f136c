/*
 * The static Complete call sets a flag that Update turns into completion; progress stays at zero
 * of one.
 */
using UnityEngine;

public class Achievement241 : BaseAchievement
{
    public override void Init()
    {
        m_done = false;

        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update()
    {
        if (m_done)
        {
            m_completed = true;
        }
    }
    public static void Complete()
    {
        m_done = true;
    }

    static bool m_done = false;
}
