/// <summary>
/// Tracks nine achievements, each a subclass whose static fields are fed by static calls from
/// gameplay and read by the per-frame Update override. Update copies the tally into m_curProgress
/// and sets m_completed once it passes m_maxProgress. The fields are static, so every instance of a
/// class and every static caller share one tally. Init zeroes that tally, so it must run before
/// counting starts. Timer classes add Time.deltaTime only between Start and Stop, damage classes
/// sum what Progress is given, counters add one per call, and one-shot classes set a flag, with
/// Achievement116 also opening a Steam achievement through GameSave.
/// </summary>
public class Achievement111 : BaseAchievement {
    private static float m_delay;
    private static bool m_started;
    /// <summary>
    /// Incremented by AddMonster and cleared only by Init. Stop leaves it as it is, so once ten
    /// monsters have been added, every later Start lets the timer run at once.
    /// </summary>
    private static int m_monstersCount;
    public Achievement111() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 30f;
        m_monstersCount = 0;
    }
    public override void Update() {
        // Time counts only while started and after at least ten AddMonster calls. With nine calls,
        // frames pass without adding anything.
        if (m_started && m_monstersCount >= 10) {
            m_delay += UnityEngine.Time.deltaTime;
            m_time += UnityEngine.Time.deltaTime;
        }
        m_curProgress = m_time;
        // The comparison is strict, so the run must go past 30 seconds; exactly 30.0 is not
        // enough.
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void AddMonster() {
        m_monstersCount++;
    }
    public static void Start() {
        m_started = true;
        m_delay = 0f;
    }
    /// <summary>
    /// Zeroes the run time, so a later Start counts again from zero instead of resuming.
    /// </summary>
    public static void Stop() {
        m_started = false;
        m_time = 0f;
        m_delay = 0f;
    }
    private static float m_time = 0;
}
public class Achievement112 : BaseAchievement {
    private static bool m_started;
    public Achievement112() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 10f;
    }
    public override void Update() {
        if (m_started) {
            m_time += UnityEngine.Time.deltaTime;
        }
        m_curProgress = m_time;
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Start() {
        m_started = true;
    }
    /// <summary>
    /// Only pauses the timer and keeps m_time, so several started spans add up toward the 10
    /// seconds. Only Init clears m_time.
    /// </summary>
    public static void Stop() {
        m_started = false;
    }
    private static float m_time = 0;
}
public class Achievement113 : BaseAchievement {
    private static bool m_started;
    public Achievement113() {
    }
    public override void Init() {
        m_started = false;
        m_time = 0f;
        m_curProgress = 0f;
        m_maxProgress = 10f;
    }
    public override void Update() {
        if (m_started) {
            m_time += UnityEngine.Time.deltaTime;
        }
        m_curProgress = m_time;
        if (m_curProgress > m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Start() {
        m_started = true;
    }
    /// <summary>
    /// Pauses in the same way as Achievement112, so the total started time must exceed 10 seconds.
    /// </summary>
    public static void Stop() {
        m_started = false;
    }
    private static float m_time = 0;
}
public class Achievement114 : BaseAchievement {
    public Achievement114() {
    }
    public override void Init() {
        m_progres = 0f;
        m_curProgress = 0f;
        m_maxProgress = 8000f;
    }
    public override void Update() {
        m_curProgress = m_progres;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Adds the damage as given. The sum must reach 8000, for example 16 calls of 500.
    /// </summary>
    public static void Progress(float dmg) {
        m_progres += dmg;
    }
    private static float m_progres = 0;
}
public class Achievement115 : BaseAchievement {
    private static bool m_done;
    public Achievement115() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1f;
        m_done = false;
    }
    /// <summary>
    /// Completion waits for the first Update after Progress sets the flag, and progress then jumps
    /// straight to the goal of 1.
    /// </summary>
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
public class Achievement116 : BaseAchievement {
    private static bool m_done;
    public Achievement116() {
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
    /// Opens Steam achievement 27 right away, checking GameSave first so it is opened only once.
    /// The in-game completion still waits for the next Update.
    /// </summary>
    public static void Progress() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(27)) {
            GameSave.OpenSteamAchievement(27);
        }
    }
}
public class Achievement117 : BaseAchievement {
    public Achievement117() {
    }
    public override void Init() {
        m_progres = 0f;
        m_curProgress = 0f;
        m_maxProgress = 200f;
    }
    public override void Update() {
        m_curProgress = m_progres;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Adds one per call, so the float tally reaches the goal of 200 after 200 calls.
    /// </summary>
    public static void Progress() {
        m_progres++;
    }
    private static float m_progres = 0;
}
public class Achievement118 : BaseAchievement {
    private static int m_prog;
    public Achievement118() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 5f;
        m_prog = 0;
    }
    public override void Update() {
        m_curProgress = m_prog;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// The achievement completes on the first Update after the fifth call.
    /// </summary>
    public static void Progress() {
        m_prog++;
    }
}
public class Achievement119 : BaseAchievement {
    private static int m_progress;
    public Achievement119() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 3f;
        m_progress = 0;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// The achievement completes on the first Update after the third call.
    /// </summary>
    public static void Progress() {
        m_progress++;
    }
}
