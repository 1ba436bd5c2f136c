/// <summary>
/// Holds eleven achievements built on the same static-tally pattern: gameplay code calls a static
/// method, and on the next frame the Update override turns the stored value into m_curProgress and
/// m_completed. Achievement12 and Achievement120 are one-shot flags that also open a Steam
/// achievement through GameSave as soon as they are triggered; Achievement129 works the same way
/// without the Steam call. Achievements 121 to 127 sum the damage passed to Progress against rising
/// goals from 500 to 16000. Achievement128 completes on the first Update after StartTest. Init
/// clears each static tally, so it must run before counting starts.
/// </summary>
public class Achievement12 : BaseAchievement {
    private static bool m_done;
    public Achievement12() {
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
    /// Marks completion and opens Steam achievement 35 at once, skipping the call when GameSave
    /// reports it already open. m_completed itself is set only by the next Update.
    /// </summary>
    public static void Complete() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(35)) {
            GameSave.OpenSteamAchievement(35);
        }
    }
}
public class Achievement120 : BaseAchievement {
    private static bool m_done;
    public Achievement120() {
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
    /// Works like Achievement12, but opens Steam achievement 28.
    /// </summary>
    public static void Progress() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(28)) {
            GameSave.OpenSteamAchievement(28);
        }
    }
}
public class Achievement121 : BaseAchievement {
    private static float m_progress;
    public Achievement121() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 500f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Every call adds dmg to the static sum. Update compares with &gt;=, so reaching exactly 500
    /// counts; for example, 250 plus 250 completes.
    /// </summary>
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement122 : BaseAchievement {
    private static float m_progress;
    public Achievement122() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 1000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Each class keeps its own sum. A caller that feeds all of Achievements 121 to 127 the same
    /// damage moves them together: 1000 damage completes this one and 121 but leaves 123 at half.
    /// </summary>
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement123 : BaseAchievement {
    private static float m_progress;
    public Achievement123() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement124 : BaseAchievement {
    private static float m_progress;
    public Achievement124() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 4000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement125 : BaseAchievement {
    private static float m_progress;
    public Achievement125() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 8000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement126 : BaseAchievement {
    private static float m_progress;
    public Achievement126() {
    }
    public override void Init() {
        m_curProgress = 0f;
        // With a goal of 12000, for example 24 hits of 500 are needed.
        m_maxProgress = 12000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement127 : BaseAchievement {
    private static float m_progress;
    public Achievement127() {
    }
    public override void Init() {
        m_curProgress = 0f;
        // Has the largest goal of the group, 16000.
        m_maxProgress = 16000f;
        m_progress = 0f;
    }
    public override void Update() {
        m_curProgress = m_progress;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_progress += dmg;
    }
}
public class Achievement128 : BaseAchievement {
    public Achievement128() {
    }
    public override void Init() {
        // Only clears the flag. m_curProgress and m_maxProgress are left as they are, and Update
        // later copies whatever m_maxProgress holds into m_curProgress.
        m_testStarted = false;
    }
    public override void Update() {
        if (m_testStarted) {
            m_completed = true;
            m_curProgress = m_maxProgress;
        }
    }
    /// <summary>
    /// Any call before the next Update completes the achievement; there is no count or timer.
    /// </summary>
    public static void StartTest() {
        m_testStarted = true;
    }
    private static bool m_testStarted = false;
}
public class Achievement129 : BaseAchievement {
    private static bool m_done;
    public Achievement129() {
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
    /// Sets the flag only. Unlike Achievements 12 and 120, no Steam achievement is opened here.
    /// </summary>
    public static void Progress() {
        m_done = true;
    }
}
