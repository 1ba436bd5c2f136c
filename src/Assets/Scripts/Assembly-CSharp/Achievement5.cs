/// <summary>
/// Counts spring jumps reported through Progress and completes once five have been counted. Each
/// frame, Update copies the count into the progress value.
/// </summary>
public class Achievement5 : BaseAchievement
{
  private static int m_springJumps;

  public Achievement5()
  {
  }

  public override void Init()
  {
    Achievement5.m_springJumps = 0;
        m_curProgress = 0.0f;
        m_maxProgress = 5f;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement5.m_springJumps;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement5.m_springJumps;
  }
}
