/// <summary>
/// Counts calls to Progress and completes once ten have been counted. Each frame, Update copies the
/// integer count into the progress value.
/// </summary>
public class Achievement66 : BaseAchievement
{
  private static int m_progres = 0;

  public Achievement66()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 10f;
    Achievement66.m_progres = 0;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement66.m_progres;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress()
  {
    ++Achievement66.m_progres;
  }
}
