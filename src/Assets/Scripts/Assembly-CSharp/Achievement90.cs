/*
 * Counts Progress calls in a row for the same weapon object and completes when the count equals
 * exactly 3. A call with a different weapon restarts the count at 1 for that weapon. Any weapon
 * attack other than types 17 and 36 clears both the count and the stored weapon.
 */
using UnityEngine;

public class Achievement90 : BaseAchievement
{
  private static int m_progress = 0;
  private static GameObject m_weapon;

  public Achievement90()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 3f;
    Achievement90.m_progress = 0;
    Achievement90.m_weapon = (GameObject) null;
  }

  public override void Update()
  {
    m_curProgress = (float) Achievement90.m_progress;
    if ((double) m_curProgress != (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void Progress(GameObject weapon)
  {
    if (Achievement90.m_weapon != weapon)
    {
      Achievement90.m_progress = 0;
      Achievement90.m_weapon = weapon;
    }
    ++Achievement90.m_progress;
  }

  public override void OnWeaponAttack(int type, GameObject weapon)
  {
    if (type == 36)
      return;
    if (type != 17)
    {
      Achievement90.m_progress = 0;
      Achievement90.m_weapon = (GameObject) null;
    }
  }
}
