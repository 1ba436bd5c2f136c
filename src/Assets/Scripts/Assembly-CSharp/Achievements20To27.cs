/// <summary>
/// Defines achievements 20 to 27. Gameplay calls report events into static fields, and each Update
/// override turns them into m_curProgress and m_completed. Some are one-shot flags, one sums
/// damage, one follows a weapon-type sequence through OnWeaponAttack, and two are streak timers
/// kept alive by repeated Start calls. Achievement26 measures how far the ragdoll from
/// Game.instance travels while its streak runs, keeping that distance across streaks until Reset.
/// Achievement20 and Achievement24 also open Steam achievements through GameSave when triggered.
/// </summary>
public class Achievement20 : BaseAchievement {
    private static bool m_done;
    public Achievement20() {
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
    /// <summary>
    /// Sets the flag and opens Steam achievement 6 if GameSave reports it is not open yet.
    /// </summary>
    public static void Complete() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(6)) {
            GameSave.OpenSteamAchievement(6);
        }
    }
}
public class Achievement21 : BaseAchievement {
    public Achievement21() {
    }
    public override void Init() {
        m_damage = 0f;
        m_curProgress = 0f;
        m_maxProgress = 1500f;
    }
    public override void Update() {
        m_curProgress = m_damage;
        // The damage total must reach 1500.
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float damage) {
        m_damage += damage;
    }
    private static float m_damage = 0;
}
public class Achievement22 : BaseAchievement {
    private static bool m_done = false;
    public Achievement22() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update() {
        if (m_done) {
            m_curProgress = m_maxProgress;
            m_completed = true;
        }
    }
    public static void Progress() {
        m_done = true;
    }
}
public class Achievement23 : BaseAchievement {
    private static int m_progres = 0;
    public Achievement23() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 3f;
        m_progres = 0;
    }
    public override void Update() {
        m_curProgress = m_progres;
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// The attack sequence is 9, then 26, then 10, and each step may repeat: 9, 9, 26, 26, 10 still
    /// completes. State 3 is kept once reached, and any other type before that clears the state to
    /// 0, including a 9 at state 2.
    /// </summary>
    public override void OnWeaponAttack(int type, UnityEngine.GameObject weapon) {
        if ((m_progres == 0 || m_progres == 1) && type == 9) {
            m_progres = 1;
        } else if ((m_progres == 1 || m_progres == 2) && type == 26) {
            m_progres = 2;
        } else if (m_progres == 2 && type == 10) {
            m_progres = 3;
        } else if (m_progres != 3) {
            m_progres = 0;
        }
    }
    public static void Reset() {
    }
}
public class Achievement24 : BaseAchievement {
    private static bool m_done = false;
    public Achievement24() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1f;
        m_done = false;
    }
    public override void Update() {
        if (m_done) {
            m_curProgress = m_maxProgress;
            m_completed = true;
        }
    }
    /// <summary>
    /// Sets the flag and opens Steam achievement 7 once.
    /// </summary>
    public static void Progress() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(7)) {
            GameSave.OpenSteamAchievement(7);
        }
    }
}
public class Achievement25 : BaseAchievement {
    private static float m_delay;
    private static bool m_started;
    private const float MAX_DELAY = 0.6f;
    public Achievement25() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 15f;
    }
    public override void Update() {
        if (m_started) {
            // m_delay restarts at each Start call, and a gap of more than 0.6 s stops the streak.
            m_delay += UnityEngine.Time.deltaTime;
            m_time += UnityEngine.Time.deltaTime;
        }
        if (m_delay > MAX_DELAY) {
            Stop();
        }
        m_curProgress = m_time;
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Start() {
        m_started = true;
        m_delay = 0f;
    }
    /// <summary>
    /// Unlike Achievement14, Stop keeps m_time, so time from separate streaks adds up until Init.
    /// For example, three streaks of 5.1 s reach 15.3 s and complete.
    /// </summary>
    public static void Stop() {
        m_started = false;
        m_delay = 0f;
    }
    /// <summary>
    /// Any attack other than type 10 ends the current streak.
    /// </summary>
    public override void OnWeaponAttack(int type, UnityEngine.GameObject weapon) {
        if (type != 10) {
            Stop();
        }
    }
    private static float m_time = 0;
}
public class Achievement26 : BaseAchievement {
    private static float m_delay;
    /// <summary>
    /// The ragdoll position from the previous frame, so each frame adds only the step just moved.
    /// </summary>
    private static UnityEngine.Vector3 m_prevPos;
    private static bool m_started;
    private const float MAX_DELAY = 0.6f;
    private static float m_distance;
    public Achievement26() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 20f;
        m_distance = 0f;
    }
    public override void Update() {
        if (m_started) {
            m_delay += UnityEngine.Time.deltaTime;
            m_time += UnityEngine.Time.deltaTime;
            Game game = Game.instance;
            // Frames where Game.instance is null add nothing and keep the old position.
            if (game != null) {
                UnityEngine.Vector3 ragdollPos = game.GetRagdollPos();
                m_distance += UnityEngine.Vector3.Distance(m_prevPos, ragdollPos);
                m_prevPos = ragdollPos;
            }
        }
        if (m_delay > MAX_DELAY) {
            Stop();
        }
        m_curProgress = m_distance;
        // Completion depends on distance, not time: the ragdoll must travel more than 20 units in
        // total.
        if (m_distance > m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Seeds m_prevPos so the first frame does not count a jump from an old position. Game.instance
    /// is used without a null check, so this must only be called while a game exists.
    /// </summary>
    public static void Start() {
        Game game = Game.instance;
        m_prevPos = game.GetRagdollPos();
        m_started = true;
        m_delay = 0f;
    }
    /// <summary>
    /// Ends the streak but keeps m_distance, so distance from several streaks adds up.
    /// </summary>
    public static void Stop() {
        m_started = false;
        m_time = 0f;
        m_delay = 0f;
    }
    /// <summary>
    /// Stops the streak and also clears the stored distance.
    /// </summary>
    public static void Reset() {
        Stop();
        m_distance = 0f;
    }
    private static float m_time = 0;
}
public class Achievement27 : BaseAchievement {
    private static bool m_done;
    public Achievement27() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update() {
        if (m_done) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    public static void Complete() {
        m_done = true;
    }
}
