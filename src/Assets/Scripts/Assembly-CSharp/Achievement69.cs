/// <summary>
/// Progress keeps the highest value passed to it and ignores smaller ones. Update mirrors that
/// value and completes only when it equals exactly 1.
/// </summary>
public class Achievement69 : BaseAchievement
{
  private static float m_progress;

  public Achievement69()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement69.m_progress = 0.0f;
  }

  public override void Update()
  {
    m_curProgress = Achievement69.m_progress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(float val)
  {
    if ((double) Achievement69.m_progress > (double) val)
      return;
    Achievement69.m_progress = val;
  }
}
