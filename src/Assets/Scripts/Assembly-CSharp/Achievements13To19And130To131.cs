/// <summary>
/// Covers achievements 13 to 19, 130 and 131, mixing damage totals, counters, one-shot flags, a
/// timed streak and weapon-sequence checks. Gameplay code reports events through static methods,
/// the OnWeaponAttack overrides receive each weapon attack with its type, and Update turns the
/// static state into m_curProgress and m_completed. Achievement14 keeps its 15-second streak alive
/// only if Start is called again within 1.5 seconds each time. Achievements 17 and 18 build
/// two-step combos that an attack of another type cancels. Achievement16 and Achievement130 also
/// open Steam achievements through GameSave when triggered.
/// </summary>
public class Achievement13 : BaseAchievement {
    public Achievement13() {
    }
    public override void Init() {
        m_damage = 0f;
        m_curProgress = 0f;
        m_maxProgress = 1000f;
    }
    public override void Update() {
        m_curProgress = m_damage;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float damage) {
        m_damage += damage;
    }
    private static float m_damage = 0;
}
public class Achievement130 : BaseAchievement {
    private static bool m_done;
    public Achievement130() {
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
    /// Opens Steam achievement 29 once, guarded by IsSteamAchievementOpened, and leaves the in-game
    /// completion to Update.
    /// </summary>
    public static void Progress() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(29)) {
            GameSave.OpenSteamAchievement(29);
        }
    }
}
public class Achievement131 : BaseAchievement {
    private static bool m_done;
    public Achievement131() {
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
    }
}
public class Achievement14 : BaseAchievement {
    /// <summary>
    /// Seconds since the last Start call; once this passes MAX_DELAY, the streak is broken.
    /// </summary>
    private static float m_delay;
    private static bool m_started;
    private const float MAX_DELAY = 1.5f;
    public Achievement14() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 15f;
    }
    public override void Update() {
        if (m_started) {
            m_delay += UnityEngine.Time.deltaTime;
            m_time += UnityEngine.Time.deltaTime;
        }
        // A gap of more than 1.5 s between Start calls ends the run and zeroes m_time. For
        // example, after a Start at 1.2 s with no further call, the delay passes 1.5 at about 2.7
        // s and the run restarts from zero.
        if (m_delay > MAX_DELAY) {
            Stop();
        }
        m_curProgress = m_time;
        // Needs more than 15 seconds of unbroken run time.
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Start() {
        m_started = true;
        m_delay = 0f;
    }
    public static void Stop() {
        m_started = false;
        m_time = 0f;
        m_delay = 0f;
    }
    private static float m_time = 0;
}
public class Achievement15 : BaseAchievement {
    public Achievement15() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 100f;
        m_progres = 0;
    }
    public override void Update() {
        m_curProgress = m_progres;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        // Integer count, so the achievement completes on the Update after the hundredth call.
        m_progres++;
    }
    private static int m_progres = 0;
}
public class Achievement16 : BaseAchievement {
    private static bool m_done;
    public Achievement16() {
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
    /// Sets the flag and opens Steam achievement 5 once.
    /// </summary>
    public static void Complete() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(5)) {
            GameSave.OpenSteamAchievement(5);
        }
    }
}
public class Achievement17 : BaseAchievement {
    /// <summary>
    /// Placement from the first Progress call of the current attempt. It is overwritten whenever
    /// m_progress is back at zero.
    /// </summary>
    private static int m_initialPlacement = 0;
    private static int m_progress;
    public Achievement17() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    /// <summary>
    /// The first call records the placement. A second call counts only if the two placements are 2
    /// and 3 in either order. For example, Progress(3) then Progress(2) reaches 2 and completes,
    /// while Progress(2) then Progress(2) stays at 1.
    /// </summary>
    public static void Progress(int initialPlacement) {
        if (m_progress == 0) {
            m_initialPlacement = initialPlacement;
            m_progress++;
        } else if ((m_initialPlacement == 2 && initialPlacement == 3) || (m_initialPlacement == 3 && initialPlacement == 2)) {
            m_progress++;
        }
    }
    public static void Reset() {
        m_progress = 0;
    }
    /// <summary>
    /// Any weapon attack other than type 6 cancels the attempt. Both placements must therefore
    /// happen with only type 6 attacks between them.
    /// </summary>
    public virtual void OnWeaponAttack(int type) {
        if (type != 6) {
            m_progress = 0;
        }
    }
    /// <summary>
    /// Forwards to the single-argument overload, which ignores the weapon object.
    /// </summary>
    public override void OnWeaponAttack(int type, UnityEngine.GameObject weapon) {
        OnWeaponAttack(type);
    }
}
public class Achievement18 : BaseAchievement {
    private static int m_progress;
    public Achievement18() {
    }
    public override void Init() {
        m_progress = 0;
        m_curProgress = 0f;
        m_maxProgress = 2f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    /// <summary>
    /// Counts only after a type 6 attack has armed the state. Calls at state 0 are ignored, and
    /// calls at state 2 leave it done.
    /// </summary>
    public static void Progress() {
        if (m_progress == 1) {
            m_progress++;
        }
    }
    public static void Reset() {
        m_progress = 0;
    }
    /// <summary>
    /// Type 6 arms or re-arms the combo, types 36 and 11 leave it unchanged, and every other type
    /// clears it. For example, 6, 36, then Progress completes, but 6, 5, then Progress does not.
    /// </summary>
    public override void OnWeaponAttack(int type, UnityEngine.GameObject weapon) {
        if (type == 6) {
            m_progress = 1;
        } else if (type != 36 && type != 11) {
            m_progress = 0;
        }
    }
}
public class Achievement19 : BaseAchievement {
    private static bool m_done;
    public Achievement19() {
    }
    /// <summary>
    /// m_done is not cleared here, so a Complete call made earlier still completes the achievement
    /// after Init.
    /// </summary>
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
