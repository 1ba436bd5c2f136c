/*
 * Update adds frame time to a timer while the static Start/Stop window is open, and completes once
 * the total goes past 7 seconds. Stop pauses the timer without resetting it, so separate intervals
 * add together.
 */
using UnityEngine;

public class Achievement57 : BaseAchievement
{
  private static bool m_started;
  private static float m_time;

  public Achievement57()
  {
  }

  public override void Init()
  {
    Achievement57.m_started = false;
    Achievement57.m_time = 0.0f;
    m_curProgress = 0.0f;
    m_maxProgress = 7f;
  }

  public override void Update()
  {
    if (Achievement57.m_started)
      Achievement57.m_time += Time.deltaTime;
    m_curProgress = Achievement57.m_time;
    if ((double) m_curProgress <= (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Start()
  {
    Achievement57.m_started = true;
  }

  public static void Stop()
  {
    Achievement57.m_started = false;
  }
}
