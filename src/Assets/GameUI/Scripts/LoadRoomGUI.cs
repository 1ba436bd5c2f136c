/*
 * Drives the room-loading screen: it lists saved rooms as buttons, shows a selected room's
 * preview, cost and weapon/upgrade checks, and loads or deletes it. OnEnable runs Init once, then
 * rebuilds the list through ShowLocalRooms on every enable. Each RoomSelectButton reports back
 * through SelectRoom, which fills the info panel and calls UpdateLoadRoomButtonAvaible to decide
 * whether Load is clickable. Selection state lives in m_selectedRoomPath, m_selectedRoomImgPath
 * and m_mode, and LoadSelectedRoom and DeleteSelectedRoom act on it. After a cloud load, Update
 * counts frames in m_screenshotIn and then saves a screenshot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Collections.Generic;

public class LoadRoomGUI : MonoBehaviour {
    public GameObject m_roomButtonPrefab;
    public GameObject m_roomButtonPrefab_mobile;

    GameObject m_list;
    GameObject m_roomInfo;
    GameObject m_shareRoomMenu;
    /// <summary>
    /// Holds the live room buttons in list order, so index 0 is the first button.
    /// </summary>
    List<GameObject> m_elements;

    string m_selectedRoomPath = string.Empty;
    string m_selectedRoomImgPath = string.Empty;
    bool m_inited = false;

    Text m_selectedRoomName;
    Text m_selectedRoomCostDollars;
    Text m_shareDescription;

    Text m_tLoadRoom;
    Text m_tLocal;
    Text m_tCloud;
    Text m_tNeedWeapons;
    Text m_tNeedUpgrades;
    Text m_tLoad;
    Text m_tShare;
    Text m_tShare2;
    Text m_tDelete;
    Text m_tBack;
    Text m_tBack2;

    


    /// <summary>
    /// Suffix added to cloud-room preview image names and to screenshots taken after a cloud load.
    /// </summary>
    string SUB_ADD = "sub";

    GameObject m_loadRoom;
    GameObject m_loadRoomCost;
    GameObject m_shareRoom;
    GameObject m_deleteRoom;
    Image m_roomPreview;
    Button m_localRooms;
    Button m_cloudRooms;

    WeaponsChecker m_weaponsCheckLab;
    WeaponsChecker m_upgradesCheckLab;
    WeaponsChecker m_weaponsCheckDungeon;
    WeaponsChecker m_upgradesCheckDungeon;

    BuildingGUI m_buildingGUI;
    UpgradesGUI m_upgradesGUI;

    const int M_NONE = -1;
    const int M_LOCAL = 1;
    const int M_CLOUD = 2;

    /// <summary>
    /// Stays M_NONE until ShowLocalRooms first runs. SelectRoom, LoadSelectedRoom and
    /// DeleteSelectedRoom branch on it.
    /// </summary>
    int m_mode = M_NONE;

    /// <summary>
    /// Counts down frames in Update, and the screenshot is saved when it reaches 0. Zero means no
    /// screenshot is pending.
    /// </summary>
    int m_screenshotIn = 0;
    string m_screenshotName = string.Empty;

    Animator m_cloudProgressAnim;
    Transform m_cloudCircle;
    static bool CLOUD_SYNCED = false;
    bool m_inCloudLoading = false;

    GameObject m_dungeonWeaponsText;
    GameObject m_labWeaponsText;

    LoadRoomControllerInput m_loadRoomControllerInput;

    /// <summary>
    /// Caches child objects by fixed hierarchy paths, so renaming any of those children breaks this
    /// lookup. It must run before UpdateText or SelectRoom, because they use these fields.
    /// </summary>
    void Init()
    {
        m_list = transform.Find("rooms_list").Find("panel").Find("list").gameObject;
        m_elements = new List<GameObject>();

        m_roomInfo = transform.Find("room_info").gameObject;
        m_roomInfo.SetActive(false);
        m_weaponsCheckLab = m_roomInfo.transform.Find("weapons_check_lab").GetComponent<WeaponsChecker>();
        m_upgradesCheckLab = m_roomInfo.transform.Find("upgrades_check_lab").GetComponent<WeaponsChecker>();
        m_weaponsCheckDungeon = m_roomInfo.transform.Find("weapons_check_dungeon").GetComponent<WeaponsChecker>();
        m_upgradesCheckDungeon = m_roomInfo.transform.Find("upgrades_check_dungeon").GetComponent<WeaponsChecker>();

        m_deleteRoom = m_roomInfo.transform.Find("delete").gameObject;

        m_loadRoom = m_roomInfo.transform.Find("load").gameObject;
        m_loadRoomCost = m_loadRoom.transform.Find("money_info").gameObject;

        m_selectedRoomName = m_roomInfo.transform.Find("name").GetComponent<Text>();
        m_selectedRoomCostDollars = m_roomInfo.transform.Find("cost_dollars").GetComponent<Text>();
        m_roomPreview = m_roomInfo.transform.Find("image").GetComponent<Image>();

        m_tLoadRoom = transform.Find("caption").GetComponent<Text>();
        m_tNeedWeapons = m_roomInfo.transform.Find("need_weapons").GetComponent<Text>();
        m_tNeedUpgrades = m_roomInfo.transform.Find("need_upgrades").GetComponent<Text>();
        m_tLoad = m_roomInfo.transform.Find("load").Find("Text").GetComponent<Text>();
        m_tBack2 = transform.Find("share_menu").Find("back").Find("Text").GetComponent<Text>();
        m_tDelete = m_roomInfo.transform.Find("delete").Find("Text").GetComponent<Text>();
        m_tBack = transform.Find("back").Find("Text").GetComponent<Text>();

        // All four checkers and both "need" labels start hidden. Then only the pair for the
        // current game mode is shown. Other modes keep all of them hidden.
        m_weaponsCheckDungeon.gameObject.SetActive(false);
        m_upgradesCheckDungeon.gameObject.SetActive(false);
        m_weaponsCheckLab.gameObject.SetActive(false);
        m_upgradesCheckLab.gameObject.SetActive(false);

        m_tNeedWeapons.gameObject.SetActive(false);
        m_tNeedUpgrades.gameObject.SetActive(false);

        m_labWeaponsText = transform.Find("room_info/lab_weapons").gameObject;
        m_dungeonWeaponsText = transform.Find("room_info/dungeon_weapons").gameObject;
        
        if (GameMode.GetGameMode() == GameMode.M_LAB_STORY)
        {
            m_weaponsCheckLab.gameObject.SetActive(true);
            m_upgradesCheckLab.gameObject.SetActive(true);

            m_tNeedWeapons.gameObject.SetActive(true);
            m_tNeedUpgrades.gameObject.SetActive(true);
        }
        else if (GameMode.GetGameMode() == GameMode.M_DUNGEON)
        {
            m_weaponsCheckDungeon.gameObject.SetActive(true);
            m_upgradesCheckDungeon.gameObject.SetActive(true);
            m_tNeedWeapons.gameObject.SetActive(true);
            m_tNeedUpgrades.gameObject.SetActive(true);
        }

        m_loadRoomControllerInput = GetComponentInParent<LoadRoomControllerInput>();

        UpdateText();
    }

    void Update()
    {
        // Example: LoadSelectedRoom sets 5, so the screenshot is saved on the fifth Update after
        // that, which gives the loaded room a few frames to appear.
        if(m_screenshotIn > 0)
        {
            m_screenshotIn--;
            if(m_screenshotIn == 0)
            {
                GameObject.Find("ScreenshotCamera").GetComponent<ScreenshotCamera>().SaveScreenshot(m_screenshotName);
            }
        }
    }

    public void OnEnable()
    {
        // Init runs only on the first enable, but the list is rebuilt and the language handler
        // subscribed on every enable. OnDisable removes the handler, so repeated enables don't
        // stack handlers.
        if (!m_inited) {
            m_inited = true;
            Init();
        }

        ShowLocalRooms();
        Localization.Instance.OnChangeLang += UpdateText;
    }

    public void ShowLocalRooms()
    {
        m_mode = M_LOCAL;
        List<string> paths = GameSave.GetRoomsList();
        // DestroyAllElements clears m_elements immediately, even though Unity destroys the old
        // buttons only at the end of the frame. After this call the list holds only the new
        // buttons.
        DestroyAllElements();
        for (int i = 0; i < paths.Count; i++)
        {
            GameObject el = Instantiate(m_roomButtonPrefab_mobile, m_list.transform);
            // Forces z to 0 and a unit scale, so every button lies flat in the list panel whatever
            // the prefab's own values are.
            el.transform.localPosition = new Vector3(el.transform.localPosition.x, el.transform.localPosition.y, 0);
            el.transform.localScale = new Vector3(1, 1, 1);

            el.GetComponent<RoomSelectButton>().Init(paths[i]);
            m_elements.Add(el);
        }
    }

    public void ShowWorkshopRooms()
    {
    }

    public void OnDisable()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
        HideRoomInfo();
    }

    void DestroyAllElements()
    {
        for (int i = 0; i < m_elements.Count; i++)
        {
            Destroy(m_elements[i]);
        }
        m_elements.Clear();
    }

    /// <summary>
    /// Example: in cloud mode, selecting "Arena" builds "&lt;persistentDataPath&gt;/Arena_sub.png"
    /// as the preview path. A missing file clears the preview instead of keeping the previous one.
    /// </summary>
    public void SelectRoom(string path, string name)
    {
        // Resets every button first, so only the caller's button keeps its selected look.
        for(int i = 0; i < m_elements.Count; i++)
        {
            m_elements[i].GetComponent<RoomSelectButton>().Reset();
        }

        m_selectedRoomPath = path;
        string s = string.Empty;
        if(m_mode == M_CLOUD)
        {
            s = "_" + SUB_ADD;
        }
        m_selectedRoomImgPath = Application.persistentDataPath + "/" + name + s + ".png";
        if (File.Exists(m_selectedRoomImgPath))
        {
            Texture2D tex = null;
            byte[] fileData = System.IO.File.ReadAllBytes(m_selectedRoomImgPath);
            // LoadImage resizes the 2x2 texture to the PNG's real size, and the sprite then covers
            // the whole texture with a (0,0) pivot.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
            m_roomPreview.sprite = sprite;
        }
        else
        {
            m_roomPreview.sprite = null;
        }

        // The two GUIs are found lazily on the first selection and then cached.
        if (m_buildingGUI == null) m_buildingGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI();
        if (m_upgradesGUI == null) m_upgradesGUI = GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI();
        int costDollars = GameSave.GetRoomCost(path);
        // A cost of -1 ends the method before the info panel is filled or shown.
        if (costDollars == -1)
        { // This is a room in progress.
            return;
        }
        SetRoomInfo(name, costDollars);

        // The room's recorded weapons and upgrades are compared with what the player has, taken
        // from the building and upgrades GUIs.
        bool[] openedWeapons = GameSave.GetUsedWeapons(path);
        bool[] isOpenedWeapons = m_buildingGUI.GetOpenedWeapons();
        List<int> upgradesLevels = GameSave.GetUsedUpgrades(path);
        List<int> playerLevels = m_upgradesGUI.GetWeaponLevelsAsList();

        // Both "other mode" notices are hidden here, and at most one is shown again below.
        m_dungeonWeaponsText.gameObject.SetActive(false);
        m_labWeaponsText.gameObject.SetActive(false);

        bool otherWs_Used = false;
        bool upgradesOk = false;
        bool weaponsOk = false;

        if (GameMode.GetGameMode() == GameMode.M_LAB_STORY)
        {
            m_weaponsCheckLab.UpdateIcons(isOpenedWeapons, openedWeapons);
            m_upgradesCheckLab.UpdateIconsFromLists(playerLevels, upgradesLevels, openedWeapons);
            // In lab mode, any used weapon at index 39 or above shows the dungeon notice and sets
            // otherWs_Used, which later forces Load to be disabled.
            for (int i = 39; i < openedWeapons.Length; i++)
            {
                if (openedWeapons[i])
                {
                    m_dungeonWeaponsText.gameObject.SetActive(true);
                    otherWs_Used = true;
                    break;
                }
            }
            upgradesOk = m_upgradesCheckLab.CanBeLoaded();
            weaponsOk = m_weaponsCheckLab.CanBeLoaded();
        }
        else if (GameMode.GetGameMode() == GameMode.M_DUNGEON)
        {
            m_weaponsCheckDungeon.UpdateIcons(isOpenedWeapons, openedWeapons);
            m_upgradesCheckDungeon.UpdateIconsFromLists(playerLevels, upgradesLevels, openedWeapons);
            // In dungeon mode it is the reverse: any used weapon at indexes 0–38 shows the lab
            // notice and blocks loading.
            for (int i = 0; i < 39; i++)
            {
                if (openedWeapons[i])
                {
                    m_labWeaponsText.gameObject.SetActive(true);
                    otherWs_Used = true;
                    break;
                }
            }
            upgradesOk = m_upgradesCheckDungeon.CanBeLoaded();
            weaponsOk = m_weaponsCheckDungeon.CanBeLoaded();
        }
        else if (GameMode.GetGameMode() == GameMode.M_MASTER || GameMode.GetGameMode() == GameMode.M_SANDBOX)
        {
            upgradesOk = true;
            weaponsOk = true;
        }

        UpdateLoadRoomButtonAvaible(costDollars, weaponsOk, upgradesOk, otherWs_Used);
    }

    void SetRoomInfo(string name, int costDollars)
    {
        m_roomInfo.SetActive(true);
        m_selectedRoomName.text = name;
        m_selectedRoomCostDollars.text = "$" + costDollars;
    }

    /// <summary>
    /// An empty path means nothing is selected, so the call does nothing. After a load, focus
    /// returns to the first room button so gamepad navigation still has a target.
    /// </summary>
    public void LoadSelectedRoom()
    {
        if (m_selectedRoomPath != string.Empty)
        {
            GameSave.LoadRoom(m_selectedRoomPath);
            m_roomInfo.SetActive(false);
            EventSystem.current.SetSelectedGameObject(GetFirstRoomInList());
            if (m_mode == M_CLOUD)
            {
                m_screenshotIn = 5;
                m_screenshotName = m_selectedRoomName.text + "_" + SUB_ADD;
            }
        }
    }

    /// <summary>
    /// Local mode rebuilds the list right away, and any other mode calls ShowShareRoom. Focus then
    /// moves to the first button of the list as it stands at that moment.
    /// </summary>
    public void DeleteSelectedRoom()
    {
        if (m_selectedRoomPath != string.Empty)
        {
            GameSave.DeleteRoom(m_selectedRoomPath, m_selectedRoomImgPath);
            if (m_mode == M_LOCAL)
            {
                ShowLocalRooms();
            }
            else
            {
                ShowShareRoom();
            }
            HideRoomInfo();
            m_roomInfo.SetActive(false);
            EventSystem.current.SetSelectedGameObject(GetFirstRoomInList());
        }
    }

    public void ShowShareRoom()
    {
        
    }

    public void HideShareRoom()
    {

    }

    public void ShareRoom()
    {
        
    }

    /// <summary>
    /// Returns null when the list is empty, which leaves the EventSystem with no selection.
    /// </summary>
    public GameObject GetFirstRoomInList()
    {
        if (m_elements.Count > 0) return m_elements[0];
        return null;
    }

    /// <summary>
    /// The button starts enabled with the cost hidden, and each failed check below only disables
    /// it. Under GetInSandbox the method returns early and leaves it enabled.
    /// </summary>
    void UpdateLoadRoomButtonAvaible(int cost, bool upgradesCheck, bool weaponsCheck, bool forceCantLoad)
    {
        m_loadRoomCost.SetActive(false);
        m_loadRoom.GetComponent<Button>().interactable = true;

        if (GameMode.GetInSandbox())
        {
            return;
        }

        PlacementGrid pg = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        int currentCost = pg.GetCurrentRoomSetupCost();
        // The cost of the setup already placed on the grid counts toward the player's funds.
        // Example: 100 dollars plus a setup of 50 against a room cost of 200 gives available =
        // -50. Load is disabled and "- $50" is shown.
        int playerDollars = PlayerMoney.GetDollars() + currentCost;
        int available = playerDollars - cost;
        if (available >= 0 && upgradesCheck && weaponsCheck)
        {
            m_loadRoom.GetComponent<Button>().interactable = true;
        }
        if (available < 0)
        {
            m_loadRoom.GetComponent<Button>().interactable = false;
            m_loadRoomCost.SetActive(true);
            m_loadRoomCost.GetComponent<Text>().text = "- $" + Mathf.Abs(available);
        }
        if (!upgradesCheck || !weaponsCheck)
        {
            m_loadRoom.GetComponent<Button>().interactable = false;
        }
        if (forceCantLoad)
        {
            m_loadRoom.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// This runs from Init and from every language change while the screen is enabled. Both back
    /// buttons share the "t_back" key.
    /// </summary>
    void UpdateText()
    {
        m_tLoadRoom.text = Localization.GetText("load_room", Localization.currentLanguage).ToUpper();
        m_tNeedWeapons.text = Localization.GetText("t_need_weapons", Localization.currentLanguage).ToUpper();
        m_tNeedUpgrades.text = Localization.GetText("t_need_upgrades", Localization.currentLanguage).ToUpper();
        m_tLoad.text = Localization.GetText("t_load", Localization.currentLanguage).ToUpper();
        m_tBack2.text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
        m_tDelete.text = Localization.GetText("t_delete", Localization.currentLanguage).ToUpper();
        m_tBack.text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
    }

    public void HideRoomInfo()
    {
        m_roomInfo.SetActive(false);
    }

    /// <summary>
    /// Reads activeSelf, which is the panel's own flag, regardless of whether its parents are
    /// active.
    /// </summary>
    public bool isInfoShowing
    {
        get { return m_roomInfo.activeSelf; }
    }

    public void ShowCloudProgress()
    {
        m_cloudProgressAnim.SetTrigger("show");
        m_inCloudLoading = true;
    }

    /// <summary>
    /// Shows progress as "loaded/total", for example "3/7". The hide trigger fires only when the
    /// loaded count equals the total exactly.
    /// </summary>
    public void UpdateCloudProgress()
    {
        int total = SteamWorkshop.singleton.totalRooms;
        m_cloudProgressAnim.GetComponent<Text>().text = "" + SteamWorkshop.singleton.loadedRooms + "/" + total;
        if (SteamWorkshop.singleton.loadedRooms == total)
        {
            m_cloudProgressAnim.SetTrigger("hide");
            m_inCloudLoading = false;
        }
    }
}
