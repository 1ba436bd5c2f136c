/*
 * Completes after 2 seconds, added up across frames, in which fire, laser and death ray are all
 * active together. Each On call sets its flag and restarts a 0.2-second timer, so a caller must
 * keep calling to hold its flag. Update counts the timers down and drops a flag once its timer
 * falls below zero. A gap does not reset the progress already gained.
 */
using UnityEngine;

public class Achievement87 : BaseAchievement
{
  private static bool m_fire = false;
  private static float m_fireTime = 0.2f;
  private static bool m_laser = false;
  private static float m_laserTime = 0.2f;
  private static bool m_deathray = false;
  private static float m_rayTime = 0.2f;
  private float m_counter;
  private const float MAX_FIRE_TIME = 0.2f;
  private const float MAX_LASER_TIME = 0.2f;
  private const float MAX_RAY_TIME = 0.2f;

  public Achievement87()
  {
  }

  public override void Init()
  {
        m_curProgress = 0.0f;
        m_maxProgress = 2f;
    Achievement87.m_fire = false;
    Achievement87.m_laser = false;
    Achievement87.m_deathray = false;
  }

  public override void Update()
  {
    Achievement87.m_fireTime -= Time.deltaTime;
    Achievement87.m_laserTime -= Time.deltaTime;
    Achievement87.m_rayTime -= Time.deltaTime;
    if ((double) Achievement87.m_fireTime < 0.0)
    {
      Achievement87.m_fireTime = 0.0f;
      Achievement87.m_fire = false;
    }
    if ((double) Achievement87.m_laserTime < 0.0)
    {
      Achievement87.m_laserTime = 0.0f;
      Achievement87.m_laser = false;
    }
    if ((double) Achievement87.m_rayTime < 0.0)
    {
      Achievement87.m_rayTime = 0.0f;
      Achievement87.m_deathray = false;
    }
    // Frame time counts only when all three flags survived this frame's decay.
    if (Achievement87.m_fire && Achievement87.m_laser && Achievement87.m_deathray)
      m_curProgress += Time.deltaTime;
    if ((double) m_curProgress < (double) m_maxProgress)
      return;
    m_completed = true;
  }

  public static void FireOn()
  {
    Achievement87.m_fire = true;
    Achievement87.m_fireTime = 0.2f;
  }

  public static void LaserOn()
  {
    Achievement87.m_laser = true;
    Achievement87.m_laserTime = 0.2f;
  }

  public static void DeathrayOn()
  {
    Achievement87.m_deathray = true;
    Achievement87.m_rayTime = 0.2f;
  }
}
