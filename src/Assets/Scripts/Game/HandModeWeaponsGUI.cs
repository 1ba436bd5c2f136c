/*
 * Runs the hand-mode armory panel. Opening it pauses the game and saves the speed; closing it
 * restores the speed and advances the armory tutorial. Weapon buttons under the weapons child are
 * locked or unlocked from the saved list of opened hand-mode weapons, and the selected weapon's
 * button is disabled. OpenWeapon, called as the damage bar reaches unlock icons, saves new
 * weapons, unlocks formations and water level, spawns boxes and queues blink highlights that
 * buttons clear on hover. Init runs once and is called lazily from public entry points, so they
 * work before Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HandModeWeaponsGUI : MonoBehaviour
{
    private Slider m_waterLevel = null;
    public Sprite m_lockButtonState = null;

    /// <summary>
    /// Game speed saved when the panel opens and restored on close; starts at 1.
    /// </summary>
    private float m_prevTime = 1f;

    private List<Button> m_formationButtons = new List<Button>();
    private GameObject m_formationsHolder = null;
    private GameObject m_formationsLock = null;

    private GameObject m_waterLevelHolder = null;
    private GameObject m_waterLevelLock = null;

    /// <summary>
    /// Filled once by Init from the children of the weapons object.
    /// </summary>
    private List<HandModeWeaponButton> m_weaponsButtons = new List<HandModeWeaponButton>();
    private bool m_inited = false;

    private bool m_needBlinkFormation = false;
    private bool m_needBlinkWaterLevel = false;

    private Animator m_formationAnim = null;
    private Animator m_waterLevelAnim = null;

    private Text m_goldWeaponsText = null;

    private Text m_waterLevelText = null;
    private Text m_formationText = null;

    /// <summary>
    /// Frames left before a delayed UpdateLocks; -1 means none is pending.
    /// </summary>
    private int m_needUpdateLocksOnNextFrame = -1;

    private Text m_weaponName = null;

    /// <summary>
    /// Weapon whose button stays non-interactable after unlocking; null until SelectWeapon is
    /// called.
    /// </summary>
    private HM_WeaponType? m_selectedWeapon = null;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // Later calls return here so buttons are never added twice.
        if (m_inited)
            return;

        m_inited = true;

        ResetWaterLevelSliderValue();

        m_formationAnim = transform.Find("formations_avaible").GetComponent<Animator>();
        m_waterLevelAnim = transform.Find("water_level_avaible").GetComponent<Animator>();

        m_goldWeaponsText = transform.Find("weapons/gold_weapons").GetComponent<Text>();

        m_waterLevelText = transform.Find("water_level/water_level_text").GetComponent<Text>();
        m_formationText = transform.Find("formations/formation_text").GetComponent<Text>();

        m_weaponName = transform.Find("weapons/name").GetComponent<Text>();

        Transform weaponButtonsHolder = transform.Find("weapons");
        // Children without the button component are skipped.
        for (int i = 0; i < weaponButtonsHolder.childCount; i++)
        {
            HandModeWeaponButton hmWBut = weaponButtonsHolder.GetChild(i).GetComponent<HandModeWeaponButton>();
            if (hmWBut)
                m_weaponsButtons.Add(hmWBut);
        }

        // m_formationButtons is still empty here, so this call changes nothing until
        // SelectFormation fills the list.
        EnableFormationButtons(false);

        UpdateText();
    }

    public void OnEnable()
    {
        Localization.Instance.OnChangeLang += UpdateText;
    }
    public void OnDisable()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }
    private void UpdateText()
    {
        m_waterLevelText.text = Localization.GetText("water_level", Localization.currentLanguage);
        m_formationText.text = Localization.GetText("formation", Localization.currentLanguage);
    }
    void Update()
    {
        // Rebuilt every frame so the gold weapons count stays current; hidden once the full
        // version is owned.
        m_goldWeaponsText.text = Localization.GetText("t_goldWeaponsLeft", Language.NULL) +": " + Game.instance.goldWeaponsArmory;
        if (m_goldWeaponsText.gameObject.activeSelf && IAPManager.HasFullVersion())
        {
            m_goldWeaponsText.gameObject.SetActive(false);
        }

        // ShowHide sets 3, so UpdateLocks runs on the fourth frame after opening: 3, 2, 1, 0, then
        // -1 triggers it.
        if (m_needUpdateLocksOnNextFrame >= 0)
        {
            m_needUpdateLocksOnNextFrame--;
            if (m_needUpdateLocksOnNextFrame < 0)
            {
                UpdateLocks();               
            }
        }
    }

    /// <summary>
    /// Disables the chosen weapon's button and re-enables the others, then reapplies locks so
    /// locked weapons stay disabled with the lock sprite.
    /// </summary>
    public void SelectWeapon(HM_WeaponType type)
    {
        Init();
        m_selectedWeapon = type;
        for (int i = 0; i < m_weaponsButtons.Count; i++)
        {
            bool select = type == m_weaponsButtons[i].m_weaponType;

            m_weaponsButtons[i].GetComponent<Button>().interactable = !select;
        }

        UpdateLocks();
    }

    public void LockButton(HM_WeaponType type)
    {
        Init();
        for (int i = 0; i < m_weaponsButtons.Count; i++)
        {
            bool select = type == m_weaponsButtons[i].m_weaponType;

            if (select)
            {
                m_weaponsButtons[i].GetComponent<Button>().interactable = false;
                m_weaponsButtons[i].ChangeDisabledStateSprite(m_lockButtonState);
                m_weaponsButtons[i].locked = true;
                break;
            }
        }
    }
    public void UnlockButton(HM_WeaponType type)
    {
        Init();
        for (int i = 0; i < m_weaponsButtons.Count; i++)
        {
            bool select = type == m_weaponsButtons[i].m_weaponType;

            if (select)
            {
                // An unlocked button is interactable unless it is the selected weapon, and blinks
                // if its type is still queued.
                m_weaponsButtons[i].GetComponent<Button>().interactable = m_selectedWeapon != type;
                m_weaponsButtons[i].RestoreSpriteState();
                m_weaponsButtons[i].locked = false;

                if (m_weaponsToBlink.Contains(type))
                    m_weaponsButtons[i].Blink(true);

                break;
            }
        }
    }

    /// <summary>
    /// Toggles the panel. Opening is refused while the damages GUI is shown. Otherwise it blocks
    /// keyboard input to the speed GUI, saves and zeroes game speed, shows or locks formations and
    /// water level from the save, and refreshes locks now and again a few frames later. Closing
    /// restores input and speed and, while tutorial progress is 2 or less, moves it to stage 3.
    /// </summary>
    public void ShowHide()
    {
        if (gameObject.activeSelf)
        {
            SpeedGameGUI.instance.ignoreKeyboard = false;
            gameObject.SetActive(false);
            Game.instance.SetSpeed(m_prevTime);

            if (GameSave.GetArmoryTutorialProgress() <= 2)
            {
                GameSave.SetArmoryTutorialProgress(3);
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(3);
            }
        }
        else if (GUIManager.instance.DamagesGUIShown() == false)
        {
            SpeedGameGUI.instance.ignoreKeyboard = true;

            m_prevTime = Game.instance.GetSpeed();
            Game.instance.SetSpeed(0);
            gameObject.SetActive(true);

            ShowWaterLevel(GameSave.handModeWaterLevelOpened);
            ShowFormations(GameSave.handModeFormationsOpened);

            m_needUpdateLocksOnNextFrame = 3;

            UpdateLocks();

            if (m_needBlinkFormation)
                m_formationAnim.SetBool("new", true);
            if (m_needBlinkWaterLevel)
                m_waterLevelAnim.SetBool("new", true);


            if (GameSave.GetArmoryTutorialProgress() <= 2)
            {
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(-1);
            }
        }
    }

    /// <summary>
    /// FREE_HAND counts as opened even if it is not saved. Ids 0 to 24 are cast to weapon types;
    /// each type with a matching button is unlocked or locked, and the others change nothing.
    /// </summary>
    public void UpdateLocks()
    {
        List<int> weaponsIds = GameSave.GetOpenedHandModeWeapons();

        if (weaponsIds.Contains((int)HM_WeaponType.FREE_HAND) == false)
        {
            weaponsIds.Add((int)HM_WeaponType.FREE_HAND);
        }

        for (int i = 0; i < 25; i++)
        {
            if (weaponsIds.Contains(i))
            {
                UnlockButton((HM_WeaponType)(i));
            }
            else
            {
                LockButton((HM_WeaponType)(i));
            }
        }
    }

    /// <summary>
    /// Same close path as ShowHide; does nothing if already hidden.
    /// </summary>
    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            if (GameSave.GetArmoryTutorialProgress() <= 2)
            {
                GameSave.SetArmoryTutorialProgress(3);
                GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(3);
            }

            SpeedGameGUI.instance.ignoreKeyboard = false;
            gameObject.SetActive(false);
            Game.instance.SetSpeed(m_prevTime);
        }
    }

    public void OnWaterLevelChanged()
    {
        Game.instance.SetWaterLevel(m_waterLevel.value);
    }

    public bool isSHowing
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// Disabled buttons are shown at half alpha.
    /// </summary>
    public void EnableFormationButtons(bool flag)
    {
        foreach (Button b in m_formationButtons)
        {
            b.enabled = flag;
            float a = flag ? 1f : 0.5f;
            b.GetComponent<Image>().color = new Color(1f, 1f, 1f, a);
        }
    }
    /// <summary>
    /// Fills the button list on first use in the fixed order t2, t3, c2, c3, none, which the
    /// indexes below rely on. It then disables only the button matching the formation type and
    /// count. Example: TRIANGLE with 3 weapons disables index 1 (t3), while a count with no button,
    /// such as TRIANGLE with 4, leaves all enabled.
    /// </summary>
    public void SelectFormation(WeaponFormationType type, int weaponsCount)
    {
        if (m_formationButtons.Count == 0)
        {
            m_formationButtons.Add(transform.Find("formations/t2").GetComponent<Button>());
            m_formationButtons.Add(transform.Find("formations/t3").GetComponent<Button>());
            m_formationButtons.Add(transform.Find("formations/c2").GetComponent<Button>());
            m_formationButtons.Add(transform.Find("formations/c3").GetComponent<Button>());
            m_formationButtons.Add(transform.Find("formations/none").GetComponent<Button>());
        }

        foreach (Button b in m_formationButtons)
            b.interactable = true;

        if (type == WeaponFormationType.NONE)
        {
            m_formationButtons[4].interactable = false;
        }
        else if (type == WeaponFormationType.TRIANGLE)
        {
            if (weaponsCount == 2)
                m_formationButtons[0].interactable = false;
            else if (weaponsCount == 3)
                m_formationButtons[1].interactable = false;
        }
        else if (type == WeaponFormationType.CIRCLE)
        {
            if (weaponsCount == 3)
                m_formationButtons[2].interactable = false;
            else if (weaponsCount == 5)
                m_formationButtons[3].interactable = false;
        }
    }
    /// <summary>
    /// Shows the formation controls or their lock overlay, never both.
    /// </summary>
    public void ShowFormations(bool flag)
    {
        m_formationsHolder = transform.Find("formations").gameObject;
        m_formationsLock = transform.Find("formations_lock").gameObject;

        m_formationsLock.SetActive(!flag);
        m_formationsHolder.SetActive(flag);
    }
    public void ShowWaterLevel(bool flag)
    {
        m_waterLevelHolder = transform.Find("water_level").gameObject;
        m_waterLevelLock = transform.Find("water_lock").gameObject;

        m_waterLevelLock.SetActive(!flag);
        m_waterLevelHolder.SetActive(flag);
    }

    /// <summary>
    /// Static, so queued blinks are shared by every instance of this class.
    /// </summary>
    private static List<HM_WeaponType> m_weaponsToBlink = new List<HM_WeaponType>();
    /// <summary>
    /// Routes an unlock. Formations and water level set save flags and optionally a pending blink.
    /// Boxes are spawned at once and are neither saved nor blinked. Any other type is saved as an
    /// opened weapon and may be queued to blink until hovered.
    /// </summary>
    public void OpenWeapon(HM_WeaponType type, bool addNewWeaponBlink)
    {
        if (type == HM_WeaponType.FORMATION)
        {
            if (addNewWeaponBlink)
                m_needBlinkFormation = true;
            GameSave.handModeFormationsOpened = true;
        }
        else if (type == HM_WeaponType.WATER_LEVEL)
        {
            if (addNewWeaponBlink)
                m_needBlinkWaterLevel = true;
            GameSave.handModeWaterLevelOpened = true;
        }
        else if (type == HM_WeaponType.BOX_1)
        {
            Game.instance.CreateBox1();
        }
        else if (type == HM_WeaponType.BOX_2)
        {
            Game.instance.CreateBox2();
        }
        else if (type == HM_WeaponType.BOX_3)
        {
            Game.instance.CreateBox3();
        }
        else if (type == HM_WeaponType.BOX_4)
        {
            Game.instance.CreateBox4();
        }
        
        else
        {
            if (addNewWeaponBlink)
            {
                m_weaponsToBlink.Add(type);
            }

            GameSave.OpenHandModeWeapon((int)type);
        }



    }

    public void RemoveFromBlink(HM_WeaponType type)
    {
        m_weaponsToBlink.Remove(type);
    }

    /// <summary>
    /// The name comes from the placement-weapon table through HandModeToPlacementWeaponId.
    /// </summary>
    public void UpdateWeaponName(HM_WeaponType type)
    {
        int id = HealthGUI.HandModeToPlacementWeaponId(type);
        string name = BuildingGUI.GetWeaponNameById(id);

        m_weaponName.text = name;
    }

    public void ResetWeaponName()
    {
        m_weaponName.text = string.Empty;
    }

    public void StopFormationsBlink()
    {
        m_needBlinkFormation = false;
        m_formationAnim.SetBool("new", false);
    }

    public void StopWaterLevelBlink()
    {
        m_needBlinkWaterLevel = false;
        m_waterLevelAnim.SetBool("new", false);
    }

    /// <summary>
    /// Also caches the slider, so Init calls it before OnWaterLevelChanged can use m_waterLevel.
    /// </summary>
    public void ResetWaterLevelSliderValue()
    {
        m_waterLevel = transform.Find("water_level").GetComponent<Slider>();
        m_waterLevel.value = 0;
    }
}
