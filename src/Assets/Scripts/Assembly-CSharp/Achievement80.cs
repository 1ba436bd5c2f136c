/// <summary>
/// Progress sets the static flag and opens Steam achievement 20 if it is not already opened. The
/// next Update marks completion and fills progress to 1.
/// </summary>
public class Achievement80 : BaseAchievement
{
  private static bool m_done;

  public Achievement80()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement80.m_done = false;
  }

  public override void Update()
  {
    if (!Achievement80.m_done)
      return;
    m_completed = true;
    m_curProgress = m_maxProgress;
  }

  public static void Progress()
  {
    Achievement80.m_done = true;
    if (GameSave.IsSteamAchievementOpened(20))
      return;
    GameSave.OpenSteamAchievement(20, 0, 0, true, true);
  }
}
