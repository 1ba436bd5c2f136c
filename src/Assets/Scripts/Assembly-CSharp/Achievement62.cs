/// <summary>
/// Counts calls to Progress and completes once three have been counted. Each frame, Update copies
/// the integer count into the progress value.
/// </summary>
public class Achievement62 : BaseAchievement
{
  private static int m_progres = 0;

  public Achievement62()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 3f;
    Achievement62.m_progres = 0;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement62.m_progres;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement62.m_progres;
  }
}
