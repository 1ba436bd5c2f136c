/// <summary>
/// Progress moves a state through weapon types 8, then 29, then 27; a type that arrives out of
/// order is ignored rather than resetting the state. Reaching state 3 plus the disco trigger gives
/// 4 of 4 and completes. For example, the sequence 8, 27, 29, 27 reaches state 3.
/// </summary>
public class Achievement78 : BaseAchievement
{
  private static int m_status = 0;
  private static bool m_disco;

  public Achievement78()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 4f;
    Achievement78.m_disco = false;
    Achievement78.m_status = 0;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement78.m_status;
    if (Achievement78.m_disco)
      ++m_curProgress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(int weaponType)
  {
    if (Achievement78.m_status == 0 && weaponType == 8)
      Achievement78.m_status = 1;
    else if (Achievement78.m_status == 1 && weaponType == 29)
      Achievement78.m_status = 2;
    else if (Achievement78.m_status == 2 && weaponType == 27)
      Achievement78.m_status = 3;
  }

  public static void TrigerDisco()
  {
    Achievement78.m_disco = true;
  }
}
