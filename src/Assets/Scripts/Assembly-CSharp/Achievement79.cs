/// <summary>
/// Sums every damage value passed to Progress, with no check on where it came from. The achievement
/// completes once the running total reaches 500.
/// </summary>
public class Achievement79 : BaseAchievement
{
  private static float m_damage;

  public Achievement79()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 500f;
    Achievement79.m_damage = 0.0f;
  }

  public override void Update()
  {
    m_curProgress = Achievement79.m_damage;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(float dmg)
  {
    Achievement79.m_damage += dmg;
  }
}
