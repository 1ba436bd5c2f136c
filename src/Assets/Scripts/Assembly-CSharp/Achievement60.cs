/// <summary>
/// Progress sets the static flag and opens Steam achievement 15 if it is not already opened. The
/// next Update marks completion and fills progress to 1.
/// </summary>
public class Achievement60 : BaseAchievement
{
  private static bool m_done;

  public Achievement60()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement60.m_done = false;
  }

  public override void Update()
  {
    if (!Achievement60.m_done)
      return;
    m_completed = true;
    m_curProgress = m_maxProgress;
  }

  public static void Progress()
  {
    Achievement60.m_done = true;
    if (GameSave.IsSteamAchievementOpened(15))
      return;
    GameSave.OpenSteamAchievement(15, 0, 0, true, true);
  }
}
