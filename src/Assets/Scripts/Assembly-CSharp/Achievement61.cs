/*
 * Counts calls to Progress and completes once five have been counted. Each frame, Update copies
 * the integer count into the float progress value.
 */
using UnityEngine;

public class Achievement61 : BaseAchievement
{
  private static int m_progress;

  public Achievement61()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 5f;
    Achievement61.m_progress = 0;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement61.m_progress;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement61.m_progress;
  }
}
