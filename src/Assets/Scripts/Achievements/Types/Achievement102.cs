/*
 * Completes when static Progress has stored a value of exactly 1 within 30 seconds of the game
 * start.
 */
using UnityEngine;

public class Achievement102 : BaseAchievement
{
    static float m_progress = 0;
    private float m_time;
    private const float MAX_TIME = 30f;
    
    public Achievement102() { }

    public override void Init()
    {
        m_curProgress = 0;
        m_maxProgress = 1;
        m_progress = 0;
        m_time = 0;
    }

    public override void GameStart()
    {
        m_time = 0;
    }

    public override void Update()
    {
        m_time += Time.deltaTime;
        m_curProgress = m_progress;
        // Past 30 s the stored value is ignored; GameStart restarts the timer, and the == test
        // needs exactly 1, not more.
        if (m_time > MAX_TIME)
        {
            m_curProgress = 0;
        }
        if(m_curProgress == m_maxProgress)
        {
            m_completed = true;
        }
    }

    public static void Progress(float val)
    {
        m_progress = val;
    }
}
