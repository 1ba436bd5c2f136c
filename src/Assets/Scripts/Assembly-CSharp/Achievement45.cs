/*
 * Adds up the damage passed to Progress, but only while the ragdoll exists and is inside a
 * blackhole. The achievement completes once that total reaches 4000.
 */
using UnityEngine;

public class Achievement45 : BaseAchievement
{
  private static float m_damage;

  public Achievement45()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 4000f;
    m_damage = 0.0f;
  }

  public override void Update()
  {
    m_curProgress = m_damage;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(float dmg)
  {
    Ragdoll ragdoll = Game.instance.GetRagdoll();
    if (ragdoll == null || !ragdoll.IsInBlackhole())
      return;
    Achievement45.m_damage += dmg;
  }
}
