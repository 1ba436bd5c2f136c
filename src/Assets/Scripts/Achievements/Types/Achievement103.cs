/*
 * Counts minilaser triggers hit in the order left, top, right, bottom and back to left, completing
 * after 12 steps in a row. Progress only registers while exactly four minilasers have been counted
 * by IncMinilasersCount.
 */
using UnityEngine;

public class Achievement103 : BaseAchievement
{
    public const int NONE_TRIGER = -1;
    public const int LEFT_TRIGER = 1;
    public const int TOP_TRIGER = 2;
    public const int RIGHT_TRIGER = 3;
    public const int BOTTOM_TRIGER = 4;
    
    static int m_progress;
    /// <summary>
    /// Last side counted; NONE_TRIGER until the first hit after Init.
    /// </summary>
    static int m_currentTriger = NONE_TRIGER;
    static int m_minilasersCount = 0;

    public Achievement103() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 12;
        m_currentTriger = NONE_TRIGER;
        m_progress = 0;
        m_minilasersCount = 0;
    }

    public override void Update()
    {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(int placement)
    {
        if(m_minilasersCount != 4) {
            return;
        }
        // The first trigger of a run starts the count at 1 from any side.
        if(m_currentTriger == NONE_TRIGER)
        {
            m_currentTriger = placement;
            m_progress = 1;
        }
        else
        {
            // Each case accepts only the side that follows the current one; out-of-order hits
            // neither count nor reset, so TOP, RIGHT, RIGHT, BOTTOM, LEFT gives 4.
            if (placement == LEFT_TRIGER && m_currentTriger == BOTTOM_TRIGER)
            {
                m_currentTriger = placement;
                m_progress++;
            }else if (placement == TOP_TRIGER && m_currentTriger == LEFT_TRIGER)
            {
                m_currentTriger = placement;
                m_progress++;
            }else if (placement == RIGHT_TRIGER && m_currentTriger == TOP_TRIGER)
            {
                m_currentTriger = placement;
                m_progress++;
            }else if (placement == BOTTOM_TRIGER && m_currentTriger == RIGHT_TRIGER)
            {
                m_currentTriger = placement;
                m_progress++;
            }
        }
    }

    public static void IncMinilasersCount() {
        m_minilasersCount++;
    }
}
