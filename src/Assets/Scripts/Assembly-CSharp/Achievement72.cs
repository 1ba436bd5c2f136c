/*
 * Progress sets the static flag, opens Steam achievement 18 without first checking whether it is
 * already opened, and writes a debug log line. The next Update then completes.
 */
using UnityEngine;

public class Achievement72 : BaseAchievement
{
  private static bool m_done;

  public Achievement72()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 1f;
    Achievement72.m_done = false;
  }

  public override void Update()
  {
    if (!Achievement72.m_done)
      return;
    m_completed = true;
    m_curProgress = m_maxProgress;
  }

  public static void Progress()
  {
    Achievement72.m_done = true;
    GameSave.OpenSteamAchievement(18, 0, 0, true, true);
    Debug.Log((object) "GameSave.A_Piranhality!!!");
  }
}
