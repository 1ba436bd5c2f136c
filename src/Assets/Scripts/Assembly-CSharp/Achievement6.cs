/*
 * Counts pairs of attacks in which a type 1, 2 or 3 attack arms a trigger and a later type 26
 * attack scores one, and completes at three. Any other type except 36 resets the count. For
 * example, the sequence 1, 26, 2, 36, 26 scores 2.
 */
using UnityEngine;

public class Achievement6 : BaseAchievement
{
  private static bool m_springTriger = false;
  private static int m_counter;

  public Achievement6()
  {
  }

  public override void Init()
  {
    Achievement6.m_counter = 0;
    m_curProgress = 0.0f;
        m_maxProgress = 3f;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement6.m_counter;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public override void OnWeaponAttack(int weaponType, GameObject weapon)
  {
    if (weaponType != 26 && weaponType != 36 && (weaponType != 1 && weaponType != 2) && weaponType != 3)
      Achievement6.m_counter = 0;
    if (Achievement6.m_springTriger && weaponType == 26)
    {
      ++Achievement6.m_counter;
      Achievement6.m_springTriger = false;
    }
    else
    {
      if (Achievement6.m_springTriger || weaponType != 1 && weaponType != 2 && weaponType != 3)
        return;
      Achievement6.m_springTriger = true;
    }
  }
}
