/*
 * Completes once the ragdoll, while riding a rocket, has been hit by attacks of all four weapon
 * types 14, 13, 21 and 31. OnWeaponAttack records each type as a flag that stays set, and Update
 * recounts the flags every frame into progress out of 4.
 */
using UnityEngine;

public class Achievement51 : BaseAchievement
{
  private static bool m_fireDamage;
  private static bool m_ligtingDamage;
  private static bool m_piranhaDamage;
  private static bool m_acidDamage;

  public Achievement51()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 4f;
    Achievement51.m_fireDamage = false;
    Achievement51.m_ligtingDamage = false;
    Achievement51.m_piranhaDamage = false;
    Achievement51.m_acidDamage = false;
  }

  public override void Update()
  {
    m_curProgress = 0.0f;
    if (Achievement51.m_fireDamage)
      ++m_curProgress;
    if (Achievement51.m_ligtingDamage)
      ++m_curProgress;
    if (Achievement51.m_piranhaDamage)
      ++m_curProgress;
    if (Achievement51.m_acidDamage)
      ++m_curProgress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public override void OnWeaponAttack(int weaponType, GameObject weapon)
  {
    Ragdoll ragdoll = Game.instance.GetRagdoll();
    // Attacks made while the ragdoll is missing or off the rocket set nothing. Flags set earlier
    // stay set until Init.
    if (ragdoll == null || !ragdoll.isOnRocket)
      return;
    if (weaponType == 14)
      Achievement51.m_fireDamage = true;
    if (weaponType == 13)
      Achievement51.m_ligtingDamage = true;
    if (weaponType == 21)
      Achievement51.m_piranhaDamage = true;
    if (weaponType != 31)
      return;
    Achievement51.m_acidDamage = true;
  }
}
