/// <summary>
/// Sums every damage value passed to Progress, with no check on where it came from. The achievement
/// completes once the running total reaches 750.
/// </summary>
public class Achievement53 : BaseAchievement
{
  private static float m_damage;

  public Achievement53()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 750f;
    Achievement53.m_damage = 0.0f;
  }

  public override void Update()
  {
    m_curProgress = Achievement53.m_damage;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(float dmg)
  {
    Achievement53.m_damage += dmg;
  }
}
