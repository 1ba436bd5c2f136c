/// <summary>
/// Implements achievements 28 to 39 on the shared pattern of static state fed by gameplay calls and
/// read by Update. Besides flags, counters and damage sums, Achievement30 keeps the times of the
/// last eight activations and completes when all eight fall within a 3-second window. Achievement34
/// needs four distinct weapon types. Achievement38 sums damage over a sliding window of roughly the
/// last two to three seconds. Achievement28 also opens a Steam achievement through GameSave when
/// completed.
/// </summary>
public class Achievement28 : BaseAchievement {
    private static bool m_done;
    public Achievement28() {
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
    /// <summary>
    /// Sets the flag and opens Steam achievement 8 once.
    /// </summary>
    public static void Complete() {
        m_done = true;
        if (!GameSave.IsSteamAchievementOpened(8)) {
            GameSave.OpenSteamAchievement(8);
        }
    }
}
public class Achievement29 : BaseAchievement {
    private static int m_teleports = 0;
    public Achievement29() {
    }
    public override void Init() {
        m_teleports = 0;
        m_curProgress = 0f;
        m_maxProgress = 10f;
    }
    public override void Update() {
        m_curProgress = m_teleports;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// The achievement completes on the Update after the tenth call.
    /// </summary>
    public static void Progress() {
        m_teleports++;
    }
}
public class Achievement30 : BaseAchievement {
    private const float MAX_TIME_OFFSET = 3f;
    public Achievement30() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 8f;
        // The list is static, so Init clears activations left over from any earlier run.
        m_activations.Clear();
    }
    public override void Update() {
        int num = 0;
        for (int i = 0; i < m_activations.Count; i++) {
            // Counts activations newer than three seconds. For example, activations from 10.0 s to
            // 11.4 s seen at Time.time 12.5 all count, since 10.0 + 3 = 13.0 > 12.5, giving 8 and
            // completing. At 13.1 the oldest drops out.
            if (m_activations[i] + 3f > UnityEngine.Time.time) {
                num++;
            }
        }
        m_curProgress = num;
        // Requires an exact match with 8, which the list cap makes the largest count possible.
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Keeps only the newest eight times by dropping the oldest. Update compares them with
    /// Time.time, so callers should pass times on that clock.
    /// </summary>
    public static void AddActivation(float time) {
        m_activations.Add(time);
        if (m_activations.Count > 8) {
            m_activations.RemoveAt(0);
        }
    }
    private static System.Collections.Generic.List<float> m_activations = new System.Collections.Generic.List<float>();
}
public class Achievement31 : BaseAchievement {
    private static int m_teleports = 0;
    public Achievement31() {
    }
    public override void Init() {
        m_teleports = 0;
        m_curProgress = 0f;
        m_maxProgress = 2f;
    }
    public override void Update() {
        m_curProgress = m_teleports;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_teleports++;
    }
    /// <summary>
    /// Clears the count, so two Progress calls must happen between Resets.
    /// </summary>
    public static void Reset() {
        m_teleports = 0;
    }
}
public class Achievement32 : BaseAchievement {
    private static bool m_done;
    public Achievement32() {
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
public class Achievement33 : BaseAchievement {
    private static bool m_done = false;
    public Achievement33() {
    }
    public override void Init() {
        m_done = false;
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update() {
        if (m_done) {
            // Once the flag is set, progress is pinned at 1, which equals the goal and completes
            // the achievement.
            m_curProgress = 1f;
        }
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_done = true;
    }
}
public class Achievement34 : BaseAchievement {
    private static bool m_firegun;
    private static bool m_gun;
    private static bool m_laser;
    public Achievement34() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 4f;
        m_minigun = false;
        m_firegun = false;
        m_gun = false;
        m_laser = false;
    }
    public override void Update() {
        // Rebuilt from zero each frame by counting the set flags, so repeated calls with one
        // weapon type add nothing.
        m_curProgress = 0f;
        if (m_minigun) {
            m_curProgress += 1f;
        }
        if (m_firegun) {
            m_curProgress += 1f;
        }
        if (m_gun) {
            m_curProgress += 1f;
        }
        if (m_laser) {
            m_curProgress += 1f;
        }
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// Only types 5, 14, 6 and 28 set a flag; any other value is ignored. Flags stay set until
    /// Init.
    /// </summary>
    public static void Progress(int weaponType) {
        if (weaponType == 5) {
            m_minigun = true;
        }
        if (weaponType == 14) {
            m_firegun = true;
        }
        if (weaponType == 6) {
            m_gun = true;
        }
        if (weaponType == 28) {
            m_laser = true;
        }
    }
    private static bool m_minigun = false;
}
public class Achievement35 : BaseAchievement {
    private static bool m_done = false;
    public Achievement35() {
    }
    public override void Init() {
        m_done = false;
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update() {
        if (m_done) {
            m_curProgress = 1f;
        }
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_done = true;
    }
}
public class Achievement36 : BaseAchievement {
    private static bool m_done = false;
    public Achievement36() {
    }
    public override void Init() {
        m_done = false;
        m_curProgress = 0f;
        m_maxProgress = 1f;
    }
    public override void Update() {
        if (m_done) {
            m_curProgress = 1f;
        }
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_done = true;
    }
}
public class Achievement37 : BaseAchievement {
    private static float m_damage;
    public Achievement37() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 500f;
        m_damage = 0f;
    }
    public override void Update() {
        m_curProgress = m_damage;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    /// <summary>
    /// The damage total must reach 500.
    /// </summary>
    public static void Progress(float dmg) {
        m_damage += dmg;
    }
}
public class Achievement38 : BaseAchievement {
    private static float m_damage;
    /// <summary>
    /// Time into the current one-second bucket. Unlike the damage field, it belongs to each
    /// instance.
    /// </summary>
    private float m_counter;
    /// <summary>
    /// Finished one-second damage buckets, oldest first. Init seeds two zeros, and Update adds one
    /// and removes one per second, so Update never changes the list's length.
    /// </summary>
    public System.Collections.Generic.List<float> m_damages = new System.Collections.Generic.List<float>();
    public Achievement38() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2000f;
        m_damage = 0f;
        m_damages.Add(0f);
        m_damages.Add(0f);
    }
    public override void Update() {
        m_counter += UnityEngine.Time.deltaTime;
        // Once a second, moves the current bucket into the list and drops the oldest. Subtracting
        // 1 instead of zeroing keeps the overshoot, so buckets stay one second long on average.
        if (m_counter > 1f) {
            m_counter -= 1f;
            m_damages.Add(m_damage);
            m_damage = 0f;
            m_damages.RemoveAt(0);
        }
        m_curProgress = 0f;
        for (int i = 0; i < m_damages.Count; i++) {
            m_curProgress += m_damages[i];
        }
        // The total is the finished buckets plus the damage so far in the current second. For
        // example, buckets of 800 and 700 with 600 in progress give 2100, which meets the goal of
        // 2000.
        m_curProgress += m_damage;
        if (m_curProgress >= m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress(float dmg) {
        m_damage += dmg;
    }
}
public class Achievement39 : BaseAchievement {
    private static int m_counter;
    public Achievement39() {
    }
    public override void Init() {
        m_curProgress = 0f;
        m_maxProgress = 2f;
        m_counter = 0;
    }
    public override void Update() {
        m_curProgress = m_counter;
        // Completes only on an Update that sees exactly 2 calls counted.
        if (m_curProgress == m_maxProgress) {
            m_completed = true;
        }
    }
    public static void Progress() {
        m_counter++;
    }
}
