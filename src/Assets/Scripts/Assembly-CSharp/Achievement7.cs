/// <summary>
/// Completes once AddPlacement has reported all four kinds: 1 is floor, 2 is left wall, 3 is right
/// wall and 4 is roof; other codes are ignored. The flags stay set until Init, and Update recounts
/// them every frame, so repeating one kind adds nothing.
/// </summary>
public class Achievement7 : BaseAchievement
{
  private static bool m_lWall = false;
  private static bool m_rWall;
  private static bool m_floor;
  private static bool m_roof;

  public Achievement7()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 4f;
    Achievement7.m_lWall = false;
    Achievement7.m_rWall = false;
    Achievement7.m_floor = false;
    Achievement7.m_roof = false;
  }

  public override void Update()
  {
    m_curProgress = 0.0f;
    if (Achievement7.m_lWall)
      ++m_curProgress;
    if (Achievement7.m_rWall)
      ++m_curProgress;
    if (Achievement7.m_floor)
      ++m_curProgress;
    if (Achievement7.m_roof)
      ++m_curProgress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void AddPlacement(int type)
  {
    switch (type)
    {
      case 1:
        Achievement7.m_floor = true;
        break;
      case 2:
        Achievement7.m_lWall = true;
        break;
      case 3:
        Achievement7.m_rWall = true;
        break;
      case 4:
        Achievement7.m_roof = true;
        break;
    }
  }
}
