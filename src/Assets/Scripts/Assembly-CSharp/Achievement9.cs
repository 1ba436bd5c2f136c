/// <summary>
/// Counts calls to Progress and completes once five have been counted. Each frame, Update copies
/// the count into the progress value.
/// </summary>
public class Achievement9 : BaseAchievement
{
  private static int m_counter;

  public Achievement9()
  {
  }

  public override void Init()
  {
    Achievement9.m_counter = 0;
    m_curProgress = 0.0f;
        m_maxProgress = 5f;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement9.m_counter;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement9.m_counter;
  }
}
