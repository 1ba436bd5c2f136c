/// <summary>
/// Complete sets the static flag and opens Steam achievement 34 if it is not already opened. The
/// next Update marks completion and fills progress to 1.
/// </summary>
public class Achievement8 : BaseAchievement
{
  private static bool m_done;

  public Achievement8()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement8.m_done = false;
  }

  public override void Update()
  {
    if (!Achievement8.m_done)
      return;
    m_completed = true;
    m_curProgress = m_maxProgress;
  }

  public static void Complete()
  {
    Achievement8.m_done = true;
    if (GameSave.IsSteamAchievementOpened(34))
      return;
    GameSave.OpenSteamAchievement(34, 0, 0, true, true);
  }
}
