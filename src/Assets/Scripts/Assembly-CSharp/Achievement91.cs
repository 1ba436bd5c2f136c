/*
 * Measures how far the ragdoll rises above a start point during a run of type 17 attacks, and
 * completes at a height gain of 7. The first type 17 attack records the start position, and later
 * ones lower it if the ragdoll is below it. Any other type except 36 ends the run and zeroes
 * progress.
 */
using UnityEngine;

public class Achievement91 : BaseAchievement
{
  private static Vector3 m_initPos = new Vector3();
  private static bool m_started = false;

  public Achievement91()
  {
  }

  public override void Init()
  {
    m_curProgress = 0.0f;
        m_maxProgress = 7f;
    Achievement91.m_started = false;
  }

  public override void Update()
  {
    if (Achievement91.m_started)
    {
      Ragdoll ragdoll = Game.instance.GetRagdoll();
      if (ragdoll != null)
      {
        // Height gain relative to the start point, with drops below the start clamped to zero.
        m_curProgress = ragdoll.GetPos().y - Achievement91.m_initPos.y;
        if ((double) m_curProgress < 0.0)
          m_curProgress = 0.0f;
      }
    }
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(Vector2 pos)
  {
  }

  public override void OnWeaponAttack(int type, GameObject weapon)
  {
    if (type == 17)
    {
      bool wasStarted = Achievement91.m_started;
      Achievement91.m_started = true;
      Ragdoll ragdoll = Game.instance.GetRagdoll();
      if (ragdoll == null)
        return;
      if (!wasStarted || (double) ragdoll.GetPos().y < (double) Achievement91.m_initPos.y)
        Achievement91.m_initPos = ragdoll.GetPos();
    }
    else
    {
      if (type == 36)
        return;
      Achievement91.m_started = false;
      m_curProgress = 0.0f;
    }
  }
}
