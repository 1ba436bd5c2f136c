/*
 * Measures how long the ragdoll stays in contact with a block: progress is 1 during contact, and
 * after Check has been called, each uninterrupted second of contact adds a tenth more.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement208 : BaseAchievement {
    static int m_blockCollisions = 0;
    static int m_obstacles;
    static bool m_check;

    private const float MAX_TIME = 10f;
    /// <summary>
    /// Instance timer, unlike the static fields; it restarts when contact ends or on a weapon
    /// attack of any type other than 57.
    /// </summary>
    private float m_time = 0;

    public Achievement208() { }

    public override void Init() {
        m_obstacles = 0;
        m_blockCollisions = 0;
        m_curProgress = 0;
        m_maxProgress = 2;
        m_check = false;
    }

    public override void Update() {
        m_curProgress = 0f;
        if(Game.instance.GetRagdoll() && Game.instance.GetRagdoll().CollisionWithBlock())
            m_curProgress = 1f;

        if(m_check) {
            if(m_curProgress == 1f) {
                m_time += Time.deltaTime;
                // Contact held for 5 s gives 1 + 0.5 = 1.5; 10 s reaches the maximum of 2.
                float blockProg = (m_time / MAX_TIME);
                m_curProgress += blockProg;
            }
            else {
                m_time = 0;
            }
        }

        if(m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }


    public static void IncObstacles(int val) {
    }

    public static void IncBlockCollision(int val) {
        m_blockCollisions += val;
    }

    public static void Check() {
        m_check = true;
    }

    public override void OnWeaponAttack(int type, GameObject weapon) {
        if(type != 57) {
            m_time = 0;
        }

    }
}
