/*
 * Completes once a single Start-to-Stop run lasts more than 30 seconds. Stop zeroes the timer, so
 * any break starts the count again. Progress only updates while the run is active, so after Stop
 * the shown progress keeps its last value.
 */
using UnityEngine;

public class Achievement77 : BaseAchievement
{
  private static float m_time = 0.0f;
  private static bool m_active = false;

  public Achievement77()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 30f;
    Achievement77.m_time = 0.0f;
  }

  public override void Update()
  {
    if (Achievement77.m_active)
    {
      Achievement77.m_time += Time.deltaTime;
      m_curProgress = (float) Achievement77.m_time;
    }
    if ((double) m_curProgress <= (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Start()
  {
    Achievement77.m_active = true;
  }

  public static void Stop()
  {
    Achievement77.m_active = false;
    Achievement77.m_time = 0.0f;
  }
}
