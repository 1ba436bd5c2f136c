/*
 * Completes in the first frame where three things hold together: the ragdoll is on a stake, it is
 * in a blackhole, and a type 14 weapon attack came within the last 0.2 seconds. OnWeaponAttack
 * refreshes that fire window, and Update counts it down.
 */
using UnityEngine;

public class Achievement46 : BaseAchievement
{
  private static float m_onFire;

  public Achievement46()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 3f;
    Achievement46.m_onFire = 0.0f;
  }

  public override void Update()
  {
    m_curProgress = 0.0f;
    Ragdoll ragdoll = Game.instance.GetRagdoll();
    if (ragdoll != null)
    {
      if (ragdoll.isOnStake)
        m_curProgress++;
      if (ragdoll.IsInBlackhole())
        m_curProgress++;
      if ((double) Achievement46.m_onFire > 0.0)
        m_curProgress++;
    }
    if ((double) m_curProgress == (double) m_maxProgress)
      m_completed = true;
    Achievement46.m_onFire -= Time.deltaTime;
    if ((double) Achievement46.m_onFire >= 0.0)
      return;
    Achievement46.m_onFire = 0.0f;
  }

  public override void OnWeaponAttack(int type, GameObject weapon)
  {
    if (type != 14)
      return;
    Achievement46.m_onFire = 0.2f;
  }
}
