/*
 * Adds up the distance travelled by the one dagger chosen with SetDagger, and Update completes the
 * achievement once that sum reaches 20. Choosing a dagger restarts the sum at zero.
 */
using UnityEngine;

public class Achievement231 : BaseAchievement
{
    public override void Init()
    {
        m_dagger = null;
        m_distance = 0f;

        m_curProgress = 0f;
        m_maxProgress = 20f;
    }
    public override void Update()
    {
        m_curProgress = m_distance;

        if (m_curProgress >= m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void SetDagger(HM_Dagger dagger)
    {
        m_dagger = dagger;
        m_distance = 0f;
    }
    public static void Progress(HM_Dagger dagger, float dst)
    {
        // Distance reported for any other dagger is ignored.
        if (dagger == m_dagger)
        {
            m_distance += dst;
        }
    }

    static HM_Dagger m_dagger = null;
    static float m_distance = 0f;
}
