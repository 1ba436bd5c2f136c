/*
 * Tracks how many lasers sit on walls (codes 2 and 3), the floor (1) and the roof (4) through
 * paired AddLaser and RemoveLaser calls. Update adds frame time to progress whenever all three
 * groups hold at least one laser, and completes after 3 such seconds. The time is not reset when a
 * group empties.
 */
using UnityEngine;

public class Achievement82 : BaseAchievement
{
  private static int m_wall = 0;
  private static int m_floor;
  private static int m_roof;
  private int m_count;

  public Achievement82()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 3f;
    this.m_count = 0;
  }

  public override void Update()
  {
    this.m_count = 0;
    if (Achievement82.m_wall > 0)
      ++this.m_count;
    if (Achievement82.m_floor > 0)
      ++this.m_count;
    if (Achievement82.m_roof > 0)
      ++this.m_count;
    if (this.m_count >= 3)
      m_curProgress += Time.deltaTime;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void AddLaser(int placement)
  {
    if (placement == 3 || placement == 2)
      ++Achievement82.m_wall;
    else if (placement == 1)
      ++Achievement82.m_floor;
    else if (placement == 4)
      ++Achievement82.m_roof;
  }

  public static void RemoveLaser(int placement)
  {
    if (placement == 3 || placement == 2)
      --Achievement82.m_wall;
    else if (placement == 1)
      --Achievement82.m_floor;
    else if (placement == 4)
      --Achievement82.m_roof;
  }
}
