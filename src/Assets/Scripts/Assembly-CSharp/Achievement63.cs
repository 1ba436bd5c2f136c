/// <summary>
/// Completes after Progress sets the static flag, which the next Update reads. Update then marks
/// completion and fills progress to its maximum of 1.
/// </summary>
public class Achievement63 : BaseAchievement
{
  private static bool m_done;

  public Achievement63()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement63.m_done = false;
  }

  public override void Update()
  {
    if (!Achievement63.m_done)
      return;
    m_completed = true;
    m_curProgress = m_maxProgress;
  }

  public static void Progress()
  {
    Achievement63.m_done = true;
  }
}
