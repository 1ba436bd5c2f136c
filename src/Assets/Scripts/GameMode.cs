/*
 * Keeps the current game mode in a static field shared by every scene, and maps each mode to its
 * scene, save loading and damage-record update. SetGameMode stores the mode and loads a scene;
 * LoadGame and UpdateDamageRecord later branch on the stored value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMode : MonoBehaviour
{
    public const int M_NONE = 0;
    public const int M_LAB_STORY = 1;
    public const int M_SANDBOX = 2;
    public const int M_DESERT = 3;
    public const int M_DUNGEON = 4;
    public const int M_HAND = 5;
    public const int M_MASTER = 6;
    public const int M_MAIN_MENU = 100;

    static int m_mode = M_NONE;

    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    static public void SetGameMode(int mode) {
        m_mode = mode;
        if (m_mode == M_MAIN_MENU)
        {
            // Every other value, including M_NONE, loads the building scene.
            SceneManager.LoadScene("main_menu");
        } else {
            SceneManager.LoadScene("building_scene_new");
        }
    }

    static public int GetGameMode() { return m_mode; }

    static public bool IsDungeonMode() { return m_mode == M_DUNGEON; }
    static public bool IsHandMode() { return m_mode == M_HAND; }

    static public bool GetInSandbox() { return m_mode == M_SANDBOX || m_mode == M_DESERT; }

    static public void LoadGame()
    {
        // Reset counters
        WeaponsCounter.ResetCounters();

        // The general save is loaded and the state set to "build" before the mode-specific load;
        // M_NONE and M_MAIN_MENU get no mode-specific load.
        GameSave.Load();
        Game.state = "build";
        switch (m_mode)
        {
            case M_LAB_STORY:
                GameSave.LoadLabStory();
                break;
            case M_SANDBOX:
                GameSave.LoadSandbox();
                break;
            case M_DESERT:
                GameSave.LoadDesert();
                break;
            case M_DUNGEON:
                GameSave.LoadDungeon();
                break;
            case M_HAND:
                GameSave.LoadHand();
                break;
            case M_MASTER:
                GameSave.LoadMaster();
                break;
        }
    }

    static public void UpdateDamageRecord(int val)
    {
        // Desert has no case, so its damage is not recorded here.
        switch (m_mode)
        {
            case M_LAB_STORY:
                GameSave.UpdateLabStoryDamageRecord(val);
                // The flag is set and the sandbox opened each time this check passes, not only the
                // first time.
                if (GameSave.IsRagdollDestoryedInLab())
                {
                    GameSave.labDummyDestroyed = true;
                    GameSave.OpenSandbox();
                }
                break;
            case M_SANDBOX:
                GameSave.UpdateLabSandboxDamageRecord(val);
                break;
            case M_DUNGEON:
                GameSave.UpdateDungeonDamageRecord(val);
                break;
            case M_HAND:
                GameSave.UpdateHandDamageRecord(val);
                break;
            case M_MASTER:
                // Master mode writes the value directly, replacing the stored record with the
                // latest value.
                GameSave.gameData.m_damageRecordMaster = val;
                break;
        }
    }
}
