/// <summary>
/// Defines achievements 40 to 44 using static state set by gameplay calls and read by Update.
/// Achievement41 sums distances, Achievement43 counts calls, and Achievements 40 and 44 are flags
/// that also open Steam achievements. Achievement42 is a two-step combo: a type 15 weapon used
/// while the ragdoll is not on a hook, then a type 12 attack.
/// </summary>
public class Achievement40 : BaseAchievement {
    private static bool m_done;
    public Achievement40() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2f;
        m_done = false;
    }
    public override void Update() {
        if (m_done) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    /// <summary>
    /// Sets the flag and opens Steam achievement 10. Update then jumps progress straight to the
    /// goal of 2.
    /// </summary>
    public static void Progress() {
        m_done = true;
        GameSave.OpenSteamAchievement(10);
    }
}
public class Achievement41 : BaseAchievement {
    private static float m_distance = 0;
    public Achievement41() {
    }
    public override void Init() {
        m_distance = 0f;
        m_curProgress = 0f;
        m_maxProgress = 200f;
    }
    public override void Update() {
        m_curProgress = m_distance;
        // The total distance must exceed 200.
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dst) {
        m_distance += dst;
    }
}
public class Achievement42 : BaseAchievement {
    private static int m_status = 0;
    public Achievement42() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2f;
        m_status = 0;
    }
    public override void Update() {
        m_curProgress = m_status;
        if (m_status >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Arms the combo only from state 0, only for type 15, and only when a ragdoll exists and is
    /// not on a hook. Game.instance is read without a null check.
    /// </summary>
    public static void Progress(int weaponType) {
        Ragdoll ragdoll = Game.instance.GetRagdoll();
        if (ragdoll && weaponType == 15 && m_status == 0 && !ragdoll.isOnHook) {
            m_status = 1;
        }
    }
    /// <summary>
    /// A type 12 attack after arming completes the combo. Otherwise types 15 and 12 leave the state
    /// alone and any other type clears it. For example, Progress(15) followed by an attack of type
    /// 12 reaches 2.
    /// </summary>
    public override void OnWeaponAttack(int weaponType, UnityEngine.GameObject weapon) {
        if (weaponType == 12 && m_status == 1) {
            m_status = 2;
        } else {
            if (weaponType != 15 && weaponType != 12) {
                m_status = 0;
            }
        }
    }
    public static void Reset() {
        m_status = 0;
    }
}
public class Achievement43 : BaseAchievement {
    private static int m_progres = 0;
    public Achievement43() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 10f;
        m_progres = 0;
    }
    public override void Update() {
        m_curProgress = m_progres;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_progres++;
    }
}
public class Achievement44 : BaseAchievement {
    private static bool m_done;
    public Achievement44() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1f;
        m_done = false;
    }
    public override void Update() {
        if (m_done) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    public static void Progress() {
        m_done = true;
        // Opens Steam achievement 11 only if GameSave reports it is not open yet.
        if (!GameSave.IsSteamAchievementOpened(11)) {
            GameSave.OpenSteamAchievement(11);
        }
    }
}
