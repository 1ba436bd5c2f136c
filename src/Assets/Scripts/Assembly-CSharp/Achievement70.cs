/*
 * Completes once both a fire trigger and a cold trigger have fired. Each trigger stores the water
 * object that set it off. A call is ignored when its water is already stored by either trigger, so
 * one water object cannot count for both, and a repeat from the same water changes nothing.
 */
using UnityEngine;

public class Achievement70 : BaseAchievement
{
  private static bool m_fire = false;
  private static bool m_cold;
  private static GameObject m_fireWater;
  private static GameObject m_iceWater;

  public Achievement70()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 2f;
    Achievement70.m_cold = false;
    Achievement70.m_fire = false;
    Achievement70.m_fireWater = (GameObject) null;
    Achievement70.m_iceWater = (GameObject) null;
  }

  public override void Update()
  {
    m_curProgress = 0.0f;
    if (Achievement70.m_fire)
      ++m_curProgress;
    if (Achievement70.m_cold)
      ++m_curProgress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void TrigerFire(GameObject water)
  {
    if (Achievement70.m_fireWater == water || water == Achievement70.m_iceWater)
      return;
    Achievement70.m_fire = true;
    Achievement70.m_fireWater = water;
  }

  public static void TrigerCold(GameObject water)
  {
    if (Achievement70.m_iceWater == water || water == Achievement70.m_fireWater)
      return;
    Achievement70.m_cold = true;
    Achievement70.m_iceWater = water;
  }
}
