/*
 * Update adds frame time to a timer while the static Start/Stop window is open, and completes once
 * the total goes past 15 seconds. Stop pauses the timer without resetting it, so separate
 * intervals add together.
 */
using UnityEngine;

public class Achievement58 : BaseAchievement
{
  private static float m_time;
  private static bool m_started;

  public Achievement58()
  {
  }

  public override void Init()
  {
    Achievement58.m_started = false;
    Achievement58.m_time = 0.0f;
    m_curProgress = 0.0f;
        m_maxProgress = 15f;
  }

  public override void Update()
  {
    if (Achievement58.m_started)
      Achievement58.m_time += Time.deltaTime;
    m_curProgress = Achievement58.m_time;
    if ((double) m_curProgress <= (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Start()
  {
    Achievement58.m_started = true;
  }

  public static void Stop()
  {
    Achievement58.m_started = false;
  }
}
