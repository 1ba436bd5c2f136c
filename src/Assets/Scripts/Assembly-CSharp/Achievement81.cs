/*
 * Measures an unbroken run of Start calls. Each call resets a 0.6-second grace delay, and Update
 * ends the run when the delay passes that limit. A Start after the run has ended resets the timer,
 * so completion needs more than 10 seconds with no gap longer than 0.6 seconds.
 */
using UnityEngine;

public class Achievement81 : BaseAchievement
{
  private static float m_delay;
  private const float MAX_DELAY = 0.6f;
  private static bool m_started;
  private static float m_time;

  public Achievement81()
  {
  }

  public override void Init()
  {
    Achievement81.m_started = false;
    Achievement81.m_time = 0.0f;
    m_curProgress = 0.0f;
        m_maxProgress = 10f;
  }

  public override void Update()
  {
    if (Achievement81.m_started)
    {
      Achievement81.m_delay += Time.deltaTime;
      Achievement81.m_time += Time.deltaTime;
    }
    if ((double) Achievement81.m_delay > 0.600000023841858)
      Achievement81.Stop();
    m_curProgress = Achievement81.m_time;
    if ((double) m_curProgress <= (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Start()
  {
    if (!Achievement81.m_started)
      Achievement81.m_time = 0.0f;
    Achievement81.m_started = true;
    Achievement81.m_delay = 0.0f;
  }

  public static void Stop()
  {
    Achievement81.m_started = false;
    Achievement81.m_delay = 0.0f;
  }
}
