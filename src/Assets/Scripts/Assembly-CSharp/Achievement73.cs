/// <summary>
/// Counts calls to Progress and completes once seven have been counted. Each frame, Update copies
/// the integer count into the progress value.
/// </summary>
public class Achievement73 : BaseAchievement
{
  private static int m_progres = 0;

  public Achievement73()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 7f;
    Achievement73.m_progres = 0;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement73.m_progres;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement73.m_progres;
  }
}
