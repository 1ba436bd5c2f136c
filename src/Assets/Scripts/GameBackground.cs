/*
 * Shows the level backdrop in its normal or black state and dresses it for the current game mode
 * by choosing the background sprite, the door art and which fatality counters stay visible. Start
 * finds the child objects by hierarchy path, keeps the object alive across scene loads, then calls
 * ShowNormal and SetBG, which both need those references already set. The counter references are
 * assigned after that, so UpdateFatalityCounters depends on Start having run. A destroyer-mode
 * backdrop can be placed over the normal scene and later removed by name.
 */
using UnityEngine;

public class GameBackground : MonoBehaviour
{
    [SerializeField] Sprite m_labBack;
    [SerializeField] Sprite m_medievalBack;

    GameObject m_black;
    GameObject m_normal;
    SpriteRenderer m_bg;
    BackgroundDoor m_door;

    GameObject m_countStarts;

    FatalityCounter m_labCounter;
    FatalityCounter m_dungeonCounter;
    FatalityCounter m_masterCounter;

    // Start is called before the first frame update
    void Start()
    {
        // These lookups must come before ShowNormal and SetBG below, which use m_normal, m_black
        // and m_bg.
        m_normal = transform.Find("scene").gameObject;
        m_black = transform.Find("black_scene").gameObject;
        m_door = transform.Find("door").Find("holder").Find("border").GetComponent<BackgroundDoor>();
        m_bg = transform.Find("scene").GetComponent<SpriteRenderer>();

        DontDestroyOnLoad(this);

        // Assigned before ShowNormal so the start-count object is switched on or off on the first
        // frame.
        m_countStarts = transform.Find("countStarts").gameObject;
        ShowNormal();
        SetBG();

        m_labCounter = transform.Find("scene/fatalities_counter_lab").GetComponent<FatalityCounter>();
        m_dungeonCounter = transform.Find("scene/fatalities_counter_dungeon").GetComponent<FatalityCounter>();
        m_masterCounter = transform.Find("scene/fatalities_master").GetComponent<FatalityCounter>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SetBG()
    {
        // Only dungeon and lab story change the sprite and hide a counter; in every other mode the
        // sprite is left as it is and both counters stay active.
        if (GameMode.GetGameMode() == GameMode.M_DUNGEON)
        {
            m_bg.sprite = m_medievalBack;
            //hide lab counter

            transform.Find("scene/fatalities_counter_lab").gameObject.SetActive(false);
        }
        else if(GameMode.GetGameMode() == GameMode.M_LAB_STORY)
        {
            m_bg.sprite = m_labBack;
            // hide dungeon counter
            transform.Find("scene/fatalities_counter_dungeon").gameObject.SetActive(false);
        }

        // The dungeon door art is used only in dungeon mode; sandbox, desert, hand, master and
        // every other mode get the lab door.
        if(GameMode.GetGameMode() == GameMode.M_DUNGEON)
        {
            transform.Find("door/holder_dungeon").gameObject.SetActive(true);
            transform.Find("door/holder/border/door_top/dungeon").gameObject.SetActive(true);
            transform.Find("door/holder/border/door_bot/dungeon").gameObject.SetActive(true);
            transform.Find("door/holder/border/kruk/dungeon").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("door/holder_lab").gameObject.SetActive(true);
            transform.Find("door/holder/border/door_top/lab").gameObject.SetActive(true);
            transform.Find("door/holder/border/door_bot/lab").gameObject.SetActive(true);
            transform.Find("door/holder/border/kruk/lab").gameObject.SetActive(true);
        }
        // Sandbox and desert, the same pair GameMode.GetInSandbox checks, hide the wall icon and
        // count on the dungeon counter.
        if(GameMode.GetGameMode() == GameMode.M_SANDBOX || GameMode.GetGameMode() == GameMode.M_DESERT)
        {
            transform.Find("scene/fatalities_counter_dungeon/icons/wall").gameObject.SetActive(false);
            transform.Find("scene/fatalities_counter_dungeon/counts/count_wall").gameObject.SetActive(false);
        }
    }

    public void ShowBlack()
    {
        m_black.SetActive(true);
        m_normal.SetActive(false);

        // The start count is hidden only when the full version is absent, because only then would
        // ShowNormal have shown it.
        if (m_countStarts != null && !IAPManager.HasFullVersion())
        {
            m_countStarts.SetActive(false);
        }
    }

    public void ShowNormal()
    {
        m_black.SetActive(false);
        m_normal.SetActive(true);

        if (m_countStarts != null)
        {
            // The start count is shown only without the full version and outside hand mode.
            if (IAPManager.HasFullVersion() || GameMode.IsHandMode())
            {
                // No start count because we could just spawn null bots
            }
            else
                m_countStarts.SetActive(true);
        }
    }

    public void ShowDestroyerModeBack(GameObject _pref)
    {
        GameObject obj = Instantiate(_pref);

        obj.name = "destroyerBack";

        // Turns off the scene sprite so the instantiated prefab replaces it, while the scene's
        // children stay visible.
        m_normal.GetComponent<SpriteRenderer>().enabled = false;

        // Parenting it under the scene lets HideDestroyerModeBack find it by the name set above.
        obj.transform.SetParent(m_normal.transform);
        obj.transform.localPosition = new Vector3(0, -0.34f, 0);
    }

    public void HideDestroyerModeBack()
    {
        // Returns early when the scene object is missing or already destroyed, for example when
        // this runs before Start.
        if(m_normal == null)
        {
            return;
        }
        m_normal.GetComponent<SpriteRenderer>().enabled = true;
        Destroy(m_normal.transform.Find("destroyerBack").gameObject);
    }

    public void OpenDoors()
    {
        m_door.Open();
    }

    public void CloseDoors()
    {
        m_door.Close();
    }
    public void PutOnBot()
    {

    }
    public void UpdateFatalityCounters()
    {
        m_labCounter.UpdateStats();
        m_dungeonCounter.UpdateStats();
        m_masterCounter.UpdateStats();
    }
}
