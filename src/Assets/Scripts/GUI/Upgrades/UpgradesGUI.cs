/*
 * Runs the weapon upgrade screen. Each weapon has an upgrade level stored in a static 77-entry
 * array, indexed by weapon id constants and shared by every instance. Init caches the child UI
 * and, on the first Init of any instance, sets the level caps. Update opens the first tab on the
 * second frame and redraws the euro count every frame. Choosing a weapon fills the description
 * panel; UpgradeSelectedWeapon then buys one level for one euro through UpgradeWeapon. Resets are
 * two steps: a SetReset method records a category and opens a confirm dialog, then DoReset clears
 * that category's levels, refunds the euros and saves. Most methods use fields cached by Init, so
 * Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UpgradesGUI : MonoBehaviour {
    /// <summary>
    /// Static, so the level tables are set up once per process rather than once per instance, and
    /// levels already bought survive when a new instance runs Init.
    /// </summary>
    private static bool m_weaponsLevelsInited = false;
    /// <summary>
    /// Upgrade level per weapon id. Zero means nothing bought; UpgradeWeapon adds one per purchase
    /// and never raises a level past its cap in m_maxWeaponsLevels.
    /// </summary>
    private static int[] m_weaponsLevels = new int[77];
    /// <summary>
    /// Highest level each weapon id may reach. Init sets it to 1 for every id and to 2 for five
    /// ids, so those five can be bought twice and the rest once.
    /// </summary>
    private static int[] m_maxWeaponsLevels = new int[77];
    /// <summary>
    /// Weapon id shown in the description panel, or -1 when none is selected; UpgradeSelectedWeapon
    /// does nothing while it is -1.
    /// </summary>
    private int m_selectedWeapon = -1;
    /// <summary>
    /// Reset categories. A SetReset method stores one in m_resetMode, and DoReset reads it to
    /// choose which DeleteAll method to run.
    /// </summary>
    private const int RESET_NONE = 0;
    private const int RESET_EXPLOSIVES = 1;
    private const int RESET_FIREGUNS = 2;
    private const int RESET_MELEE = 3;
    private const int RESET_OTHER = 4;
    private GameObject m_explosives;
    private GameObject m_fireguns;
    private GameObject m_melee;
    private GameObject m_other;
    private Button m_explosivesButton;
    private Button m_firegunsButton;
    private Button m_meleeButton;
    private Button m_otherButton;
    private PlacementGrid m_grid;
    private Text m_descriptionName;
    private Text m_descriptionCaption;
    private GameObject m_descriptionButton;
    private Text m_euros;
    private BuildingGUI m_buildings;
    private PlayerMoney m_playerMoney;
    private Animator m_moneyAnim;
    private bool m_inited = false;
    private Text m_resetText;
    private Text m_yesText;
    private Text m_noText;
    private GameObject m_resetMenu;
    private bool m_upgradesInited = false;
    /// <summary>
    /// Counts Update calls for this instance; it is never reset, so the first-tab opening in Update
    /// can happen only once.
    /// </summary>
    private int m_counterBlyat;
    /// <summary>
    /// DoReset and HideResetMenu do not clear this, so it keeps the last chosen category until
    /// another SetReset call replaces it.
    /// </summary>
    private int m_resetMode = RESET_NONE;
    /// <summary>
    /// Only ShowExplosives checks this. Update turns it off briefly so the automatic opening of the
    /// first tab makes no switch sound.
    /// </summary>
    private bool _needSound = true;

	public void Init (GUIManager guiManager, PlacementGrid grid) {
        // Repeated calls return here, so the cached references and the DontDestroyOnLoad
        // registration happen once per instance.
        if (m_inited == true) return;
        m_inited = true;

        m_grid = grid;
        m_buildings = guiManager.GetBuildingGUI();
        // Keeps this component's object alive across scene loads, so the cached references and the
        // Init guard stay valid.
        DontDestroyOnLoad(this);

        m_descriptionName = transform.Find("description/text").GetComponent<Text>();
        m_descriptionCaption = transform.Find("description/caption").GetComponent<Text>();

        m_resetText = transform.Find("confirm_reset/Text").gameObject.GetComponent<Text>();
        m_yesText = transform.Find("confirm_reset/yes/Text").gameObject.GetComponent<Text>();
        m_noText = transform.Find("confirm_reset/no/Text").gameObject.GetComponent<Text>();
        m_resetMenu = transform.Find("confirm_reset").gameObject;
        // The confirm dialog stays hidden until one of the SetReset methods opens it.
        m_resetMenu.SetActive(false);

        m_descriptionButton = transform.Find("description/button").gameObject; 
       
        // Only one background is kept, chosen by the device flag; the other is destroyed, not just
        // hidden, so later Find calls for it return null.
        if (!GUIManager.IS_IPAD)
        {
            Destroy(transform.Find("pad_bg").gameObject);
            transform.Find("mobile_bg").gameObject.SetActive(true);
        }
        else
        {
            Destroy(transform.Find("mobile_bg").gameObject);
            transform.Find("pad_bg").gameObject.SetActive(true);
        }

        m_euros = transform.Find("caption/crystals_left_text").GetComponent<Text>();
        m_moneyAnim = transform.Find ("caption").GetComponent<Animator> ();

        // Only the first Init of any instance fills the static tables. Later instances skip this
        // block and keep the levels already there, including levels loaded through
        // SetWeaponLevels.
        if (m_weaponsLevelsInited == false)
        {
            m_weaponsLevelsInited = true;

            // Loop bound matches the 77-entry arrays; every weapon id used as an index must be
            // below 77.
            for (int i = 0; i < 77; i++)
            {
                m_weaponsLevels[i] = 0;
                m_maxWeaponsLevels[i] = 1;
            }

            // Trace for mine: cap 2, so UpgradeWeapon can take it 0 to 1 to 2, and a third attempt
            // returns -1.
            m_maxWeaponsLevels[WeaponManager.WEAPON_MINE] = 2;
            m_maxWeaponsLevels[WeaponManager.WEAPON_SPRING] = 2;
            m_maxWeaponsLevels[WeaponManager.WEAPON_FIREAXE] = 2;
            m_maxWeaponsLevels[WeaponManager.WEAPON_M_MINE] = 2;
            m_maxWeaponsLevels[WeaponManager.WEAPON_M_SPRING] = 2;
        }

        m_explosives = transform.Find("explosives").gameObject;
        m_fireguns = transform.Find("fireguns").gameObject;
        m_melee = transform.Find("melee").gameObject;
        m_other = transform.Find("other").gameObject;

        m_explosivesButton = transform.Find("categories/b_explosives").GetComponent<Button>();
        m_firegunsButton = transform.Find("categories/b_fireguns").GetComponent<Button>();
        m_meleeButton = transform.Find("categories/b_melee").GetComponent<Button>();
        m_otherButton = transform.Find("categories/b_other").GetComponent<Button>();

        // Looked up by name in the loaded scene. If no such object exists, Find returns null and
        // this line throws, so Init stops before the later steps.
        m_playerMoney = GameObject.Find("PlayerMoney").GetComponent<PlayerMoney>();

        // UpdateText writes to m_resetText, m_yesText and m_noText, so it has to run after they
        // are cached above.
        UpdateText();
        m_descriptionCaption.text = string.Empty;
        m_descriptionName.text = string.Empty;
    }

    public void OnEnable()
    {
        // Rewrites the labels whenever the language changes while this object is enabled;
        // OnDisable removes the handler to match.
        Localization.Instance.OnChangeLang += UpdateText;
    }

    public void OnDisable()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Labels found by path each call are written with Language.NULL, while the three
    /// confirm-dialog labels use the current language and are upper-cased.
    /// </summary>
    void UpdateText()
    {
        transform.Find("caption/text").GetComponent<Text>().text = Localization.GetText("upgrades_caption", Language.NULL);

        transform.Find("categories/b_explosives/text").GetComponent<Text>().text = Localization.GetText("explotions", Language.NULL);
        transform.Find("categories/b_fireguns/text").GetComponent<Text>().text = Localization.GetText("fireguns", Language.NULL);
        transform.Find("categories/b_melee/text").GetComponent<Text>().text = Localization.GetText("melee", Language.NULL);
        transform.Find("categories/b_other/text").GetComponent<Text>().text = Localization.GetText("miscellaneous", Language.NULL);

        m_resetText.text = Localization.GetText("confirm_reset_upgrades", Localization.currentLanguage).ToUpper();
        m_yesText.text = Localization.GetText("yes_txt", Localization.currentLanguage).ToUpper();
        m_noText.text = Localization.GetText("no_txt", Localization.currentLanguage).ToUpper();
    }

    void Update()
    {
        // Update calls this on every frame, so it reaches 2 on the second frame.
        m_counterBlyat++;
        // Opens the explosives tab once, on the second frame, with the switch sound turned off
        // around the call and back on afterwards.
        if (!m_upgradesInited && m_counterBlyat == 2)
        {
            m_upgradesInited = true;
            _needSound = false;
            ShowExplosives();
            _needSound = true;
        }

        // Redrawn every frame, so euros changed anywhere, such as by a purchase or a refund, show
        // up without an explicit refresh.
        m_euros.text = "€" + PlayerMoney.GetEuros();
    }

    /// <summary>
    /// Builds localization keys from a per-id name. The caption key is the name itself. The
    /// description key is name + "_upgrade_" + next level, e.g. mine at level 0 gives
    /// "mine_upgrade_1" and at level 1 gives "mine_upgrade_2". Pass resetSelections false to keep
    /// the current highlight, as UpgradeSelectedWeapon does after a purchase.
    /// </summary>
    public void SetWeaponUpgradeDescription(int id, bool resetSelections = true)
    {
        if (resetSelections)
        {
            ResetAllSelections();
        }
        
        // Stored before the text is built, so the upgrade button acts on this id even when the
        // description comes out empty.
        m_selectedWeapon = id;
        String descriptionName = String.Empty;
        // Next level is one above the stored one; id must be in 0..76 or the array access throws.
        int nextWeaponLevel = m_weaponsLevels[id] + 1;
        String upgradeText = "_upgrade_" + nextWeaponLevel;

        String weaponName = String.Empty;
        // Several ids share a name with another id: WEAPON_M_SAW uses "saw" and WEAPON_M_SPRING
        // uses "spring", the same keys as WEAPON_SAW and WEAPON_SPRING.
        switch (id)
        {
            case WeaponManager.WEAPON_MINE:
                weaponName = "mine"; break;
            case WeaponManager.WEAPON_SPRING:
                weaponName = "spring"; break;
            case WeaponManager.WEAPON_SPRING_L:
                weaponName = "spring_l"; break;
            case WeaponManager.WEAPON_SPRING_R:
                weaponName = "spring_r"; break;
            case WeaponManager.WEAPON_CROSSBOW:
                weaponName = "crossbow"; break;
            case WeaponManager.WEAPON_MINIGUN:
                weaponName = "minigun"; break;
            case WeaponManager.WEAPON_GUN:
                weaponName = "gun"; break;
            case WeaponManager.WEAPON_GRAVITY_GUN:
                weaponName = "gravity_gun"; break;
            case WeaponManager.WEAPON_FIREAXE:
                weaponName = "axe"; break;
            case WeaponManager.WEAPON_SAW:
                weaponName = "saw"; break;
            case WeaponManager.WEAPON_BLOCK:
                weaponName = "block"; break;
            case WeaponManager.WEAPON_HOOK:
                weaponName = "hook"; break;
            case WeaponManager.WEAPON_LIGHTNING:
                weaponName = "lightning"; break;
            case WeaponManager.WEAPON_FIREGUN:
                weaponName = "firegun"; break;
            case WeaponManager.WEAPON_ROCKET:
                weaponName = "rocket"; break;
            case WeaponManager.WEAPON_STAKE:
                weaponName = "stake"; break;
            case WeaponManager.WEAPON_BARREL:
                weaponName = "barrel"; break;
            case WeaponManager.WEAPON_SHOTGUN:
                weaponName = "shotgun"; break;
            case WeaponManager.WEAPON_WATER:
                weaponName = "water"; break;
            case WeaponManager.WEAPON_DISCO:
                weaponName = "disco"; break;
            case WeaponManager.WEAPON_SAWGUN:
                weaponName = "sawgun"; break;
            case WeaponManager.WEAPON_DEATHRAY:
                weaponName = "deathray"; break;
            case WeaponManager.WEAPON_SPIKE:
                weaponName = "spike"; break;
            case WeaponManager.WEAPON_BLACK_HOLE:
                weaponName = "blackhole"; break;
            case WeaponManager.WEAPON_LASER:
                weaponName = "laser"; break;
            case WeaponManager.WEAPON_ZERO_GRAVITY:
                weaponName = "zero_gravity"; break;
            case WeaponManager.WEAPON_GRANATOMET:
                weaponName = "granatomet"; break;
            case WeaponManager.WEAPON_ACID:
                weaponName = "acid"; break;
            case WeaponManager.WEAPON_MONSTRO:
                weaponName = "monstro"; break;
            case WeaponManager.WEAPON_ICEGUN:
                weaponName = "icegun"; break;
            case WeaponManager.WEAPON_MINI_LASER:
                weaponName = "mini_laser"; break;

            case WeaponManager.WEAPON_M_GUILLOTINE:
                weaponName = "guillotine"; break;
            case WeaponManager.WEAPON_M_GRAVITY:
                weaponName = "m_gravity"; break;
            case WeaponManager.WEAPON_M_WHEEL:
                weaponName = "wheel"; break;
            case WeaponManager.WEAPON_M_AXE:
                weaponName = "m_axe"; break;
            case WeaponManager.WEAPON_M_SCALE_SMALL:
                weaponName = "m_scale_small"; break;
            case WeaponManager.WEAPON_M_SCALE_BIG:
                weaponName = "m_scale_big"; break;
            case WeaponManager.WEAPON_M_ARBALET:
                weaponName = "m_arbalet"; break;
            case WeaponManager.WEAPON_M_SPEAR:
                weaponName = "m_spear"; break;
            case WeaponManager.WEAPON_M_GOBLIN:
                weaponName = "m_goblin"; break;
            case WeaponManager.WEAPON_M_SAW_TILE:
                weaponName = "m_saw_tile"; break;
            case WeaponManager.WEAPON_M_HAND:
                weaponName = "m_hand"; break;
            case WeaponManager.WEAPON_M_DRAGON_FIRE:
                weaponName = "m_dragon_fire"; break;
            case WeaponManager.WEAPON_M_DRAGON_FROST:
                weaponName = "m_dragon_frost"; break;
            case WeaponManager.WEAPON_M_SAW:
                weaponName = "saw"; break;
            case WeaponManager.WEAPON_M_BLOCK:
                weaponName = "m_block"; break;
            case WeaponManager.WEAPON_M_SPRING:
                weaponName = "spring"; break;
            case WeaponManager.WEAPON_M_HOOK_STATIC:
                weaponName = "m_hook_static"; break;
            case WeaponManager.WEAPON_M_MINE:
                weaponName = "m_mine"; break;
            case WeaponManager.WEAPON_M_SPIDER_WEB:
                weaponName = "m_spider_web"; break;
            case WeaponManager.WEAPON_M_HAY:
                weaponName = "m_hay"; break;
            case WeaponManager.WEAPON_M_FISH:
                weaponName = "m_fish"; break;
            case WeaponManager.WEAPON_M_MINIGAN:
                weaponName = "m_minigan"; break;
            case WeaponManager.WEAPON_M_SHEEP:
                weaponName = "m_sheep"; break;
            case WeaponManager.WEAPON_M_TESLA:
                weaponName = "m_tesla"; break;
            case WeaponManager.WEAPON_M_CENTER_SPEAR:
                weaponName = "m_center_spear"; break;
            default: break;
        }

        String descriptionCaption = String.Empty;

        // Because UpgradeWeapon stops at the cap, a weapon at its cap has next level equal to cap
        // + 1. Example: mine at 2 with cap 2 gives 3 == 3, so no upgrade text is shown.
        if (nextWeaponLevel == m_maxWeaponsLevels[id] + 1) // max level reached
        {
            descriptionName = String.Empty;
        }
        else
        {
            descriptionName = Localization.GetText(weaponName + upgradeText, Language.NULL);
        }

        // The caption is the weapon's own name key, whatever its level.
        descriptionCaption = Localization.GetText(weaponName, Language.NULL);

        m_descriptionCaption.text = descriptionCaption;
        m_descriptionName.text = descriptionName;

        // Shown even when the weapon is at its cap; pressing it then makes UpgradeWeapon return -1
        // and play the no-money sound.
        m_descriptionButton.SetActive(true);
    }

    /// <summary>
    /// Returns to the no-selection state: clears the id to -1, hides the upgrade button, removes
    /// highlights and blanks both texts.
    /// </summary>
    public void ResetDescription()
    {
        m_selectedWeapon = -1;
        m_descriptionButton.SetActive(false);
        ResetAllSelections();
        m_descriptionCaption.text = string.Empty;
        m_descriptionName.text = string.Empty;
    }

    /// <summary>
    /// Returns all four tabs to their closed state. The caller then opens one panel and disables
    /// its button so the active tab cannot be pressed again.
    /// </summary>
    public void HideAllTabs()
    {
        ResetDescription();
        m_explosivesButton.interactable = true;
        m_firegunsButton.interactable = true;
        m_meleeButton.interactable = true;
        m_otherButton.interactable = true;
        // Passing null clears each button's pointer-inside state, so a button re-enabled here does
        // not keep a hover look from before.
        m_explosivesButton.OnPointerExit(null);
        m_firegunsButton.OnPointerExit(null);
        m_meleeButton.OnPointerExit(null);
        m_otherButton.OnPointerExit(null);

        m_explosives.SetActive(false);
        m_fireguns.SetActive(false);
        m_melee.SetActive(false);
        m_other.SetActive(false);

        // Category progress is redrawn on every tab switch, from the level sums of the current
        // game mode.
        SetProgressor(transform.Find("categories/b_explosives").gameObject, GetAllExplotionsUpgrades());
        SetProgressor(transform.Find("categories/b_fireguns").gameObject, GetAllFiregunsUpgrades());
        SetProgressor(transform.Find("categories/b_melee").gameObject, GetAllMeleeUpgrades());
        SetProgressor(transform.Find("categories/b_other").gameObject, GetAllOtherUpgrades());
    }

    /// <summary>
    /// Activates the screen and redraws category progress without opening a tab; opening the first
    /// tab is left to Update or a Show method.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        
        SetProgressor(transform.Find("categories/b_explosives").gameObject, GetAllExplotionsUpgrades());
        SetProgressor(transform.Find("categories/b_fireguns").gameObject, GetAllFiregunsUpgrades());
        SetProgressor(transform.Find("categories/b_melee").gameObject, GetAllMeleeUpgrades());
        SetProgressor(transform.Find("categories/b_other").gameObject, GetAllOtherUpgrades());
    }

    /// <summary>
    /// The only tab method that checks _needSound, because Update calls it automatically; the other
    /// three always play the sound.
    /// </summary>
    public void ShowExplosives()
    {
        HideAllTabs();

        m_explosives.SetActive(true);
        m_explosivesButton.interactable = false;

        if (_needSound)
        {
            UISounds.UpgradeMenuSwitch();
        }
    }

    public void ShowFireguns()
    {
        HideAllTabs();

        m_fireguns.SetActive(true);
        m_firegunsButton.interactable = false;

        UISounds.UpgradeMenuSwitch();
    }

    public void ShowMelee()
    {
        HideAllTabs();

        m_melee.SetActive(true);
        m_meleeButton.interactable = false;

        UISounds.UpgradeMenuSwitch();
    }

    public void ShowOther()
    {
        HideAllTabs();

        m_other.SetActive(true);
        m_otherButton.interactable = false;
        UISounds.UpgradeMenuSwitch();
    }
        
    /// <summary>
    /// Buys one level for the selected weapon. On success it refreshes the description without
    /// clearing the highlight and tells the grid the level in GetWeaponLevel's numbering. Example:
    /// mine 0 to 1 gives resultLevel 1, and the grid gets 2.
    /// </summary>
    public void UpgradeSelectedWeapon()
    {
        if (m_selectedWeapon != -1)
        {
            int resultLevel = UpgradeWeapon(m_selectedWeapon);
            // UpgradeWeapon returns -1 both for no money and for a capped weapon, so both cases
            // play the no-money sound.
            if (resultLevel > 0)
            {
                SetWeaponUpgradeDescription(m_selectedWeapon, false);
                m_grid.UpdateWeaponslevel(m_selectedWeapon, resultLevel + 1);

                UISounds.UpgradeWeapon ();
            }
            else
            {
                UISounds.NoMoney ();
            }
        }
    }

    // Returns new weapon level if OK, -1 if not enough money or max level reached
    public int UpgradeWeapon(int id)
    {
        // Money is checked before the cap. With euros but a capped weapon, nothing is charged and
        // -1 is returned, but the blink animation still plays.
        int resultLevel = -1;
        if (PlayerMoney.GetEuros() > 0)
        {
            if (m_weaponsLevels[id] < m_maxWeaponsLevels[id])
            {
                // The level rises before the euro is taken, and both happen only when the cap
                // check passes, so each level costs exactly one euro. DeleteUpgrade relies on this
                // when it refunds.
                m_weaponsLevels[id]++;

                resultLevel = m_weaponsLevels[id];

                PlayerMoney.IncEuros(-1);

                // These two dungeon ids also make the building GUI refresh its list of opened
                // weapons; DoReset does the same after dungeon melee or other resets, which
                // include them.
                if (id == WeaponManager.WEAPON_M_GRAVITY || id == WeaponManager.WEAPON_M_WHEEL)
                    GUIManager.instance.GetBuildingGUI().UpdateOpenedWeapons(false, false);
                    
                SetProgressor (transform.Find ("categories/b_explosives").gameObject, GetAllExplotionsUpgrades ());
                SetProgressor(transform.Find("categories/b_fireguns").gameObject, GetAllFiregunsUpgrades ());
                SetProgressor(transform.Find("categories/b_melee").gameObject, GetAllMeleeUpgrades ());
                SetProgressor(transform.Find("categories/b_other").gameObject, GetAllOtherUpgrades ());
            }

            // Fires whenever euros were above zero, whether or not a level was bought.
            m_moneyAnim.SetTrigger("blink");
        }
        else 
        {
            m_moneyAnim.SetTrigger("no_money");
        }

        return resultLevel;
    }


    public int GetWeaponLevel(int weaponType)
    {
        // Reports levels starting at 1: no upgrades gives 1, one purchase gives 2.
        return m_weaponsLevels[weaponType] + 1;
    }

    public int[] GetWeaponLevels()
    {
        // Returns the static array itself, not a copy, so a caller that writes into it changes the
        // live levels for every instance.
        return m_weaponsLevels;
    }

    public List<int> GetWeaponLevelsAsList()
    {
        // Unlike GetWeaponLevels, this builds a new 77-entry list, so later purchases do not
        // change it.
        List<int> l = new List<int>();
        for (int i = 0; i < 77; i++)
        {
            l.Add(m_weaponsLevels[i]);
        }
        return l;
    }

    /// <summary>
    /// Needs at least 77 entries or the indexer throws partway through, leaving the lower ids
    /// already overwritten. Values are copied as given.
    /// </summary>
    public void SetWeaponLevels(List<int> upgrades)
    {
        for (int i = 0; i < 77; i++)
        {
            m_weaponsLevels[i] = upgrades[i];
        }
    }

    /// <summary>
    /// Sets every level to its cap, e.g. 2 for mine and 1 for most ids, without charging euros.
    /// </summary>
    public void SetWeaponLevelsToMax()
    {
        for (int i = 0; i < 77; i++)
        {
            m_weaponsLevels[i] = m_maxWeaponsLevels[i];
        }
    }

    /// <summary>
    /// The object must have a child named "progresor" carrying an UpgradesProgressor; i is the
    /// category's summed level.
    /// </summary>
    public void SetProgressor(GameObject obj, int i)
    {
        Transform progresor = obj.transform.Find("progresor");
        progresor.GetComponent<UpgradesProgressor>().SetProgress(i);
    }

    /// <summary>
    /// Removes all placed grid objects of this type, sets its level back to zero and returns the
    /// old level. Since each level cost one euro, that is also the refund: mine at 2 returns 2.
    /// </summary>
    private int DeleteUpgrade(int weaponType)
    {
        m_grid.DeleteObjectsOfType(weaponType);
        int level = m_weaponsLevels[ weaponType ];
        m_weaponsLevels[ weaponType ] = 0;

        return level;
    }

    /// <summary>
    /// Sums the refunds of the category's weapons and credits them in one IncEuros call. The
    /// dungeon and normal id lists must match GetAllExplotionsUpgrades, or the progress bar and the
    /// refund will cover different weapons.
    /// </summary>
    public void DeleteAllExplosive()
    {
        int euros = 0;
        if (GameMode.IsDungeonMode())
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_MINE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_SHEEP);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_FISH);
        }
        else
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_MINE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_ROCKET);
            euros += DeleteUpgrade(WeaponManager.WEAPON_GRANATOMET);
            euros += DeleteUpgrade(WeaponManager.WEAPON_BARREL);
        }

        PlayerMoney.IncEuros(euros);
    }

    /// <summary>
    /// Same refund pattern as DeleteAllExplosive, over the ranged-weapon ids of the current mode;
    /// the lists mirror GetAllFiregunsUpgrades.
    /// </summary>
    public void DeleteAllFireguns()
    {
        int euros = 0;
        if (GameMode.IsDungeonMode())
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_ARBALET);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_MINIGAN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_GOBLIN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_HAND);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_TESLA);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_DRAGON_FIRE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_DRAGON_FROST);
        }
        else
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_CROSSBOW);
            euros += DeleteUpgrade(WeaponManager.WEAPON_MINIGUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_FIREGUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_GUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_SHOTGUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_LASER);
            euros += DeleteUpgrade(WeaponManager.WEAPON_ACID);
            euros += DeleteUpgrade(WeaponManager.WEAPON_GRAVITY_GUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_SAWGUN);
            euros += DeleteUpgrade(WeaponManager.WEAPON_ICEGUN);
        }
        PlayerMoney.IncEuros(euros);
    }

    /// <summary>
    /// Same refund pattern over the melee ids of the current mode; the dungeon list includes
    /// WEAPON_M_WHEEL, which is why DoReset refreshes the building GUI after dungeon melee resets.
    /// </summary>
    public void DeleteAllMelee()
    {
        int euros = 0;
        if (GameMode.IsDungeonMode())
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_SPEAR);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_SAW);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_HOOK_STATIC);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_WHEEL);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_CENTER_SPEAR);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_HAY);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_AXE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_GUILLOTINE);
        }
        else
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_SAW);
            euros += DeleteUpgrade(WeaponManager.WEAPON_FIREAXE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_HOOK);
            euros += DeleteUpgrade(WeaponManager.WEAPON_SPIKE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_STAKE);
        }
        PlayerMoney.IncEuros(euros);
    }

    /// <summary>
    /// Same refund pattern over the remaining ids of the current mode; the dungeon list includes
    /// WEAPON_M_GRAVITY, which also makes DoReset refresh the building GUI.
    /// </summary>
    public void DeleteAllOther()
    {
        int euros = 0;
        if (GameMode.IsDungeonMode())
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_SPRING);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_GRAVITY);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_BLOCK);
            euros += DeleteUpgrade(WeaponManager.WEAPON_M_SPIDER_WEB);
        }
        else
        {
            euros += DeleteUpgrade(WeaponManager.WEAPON_SPRING);
            euros += DeleteUpgrade(WeaponManager.WEAPON_BLOCK);
            euros += DeleteUpgrade(WeaponManager.WEAPON_WATER);
            euros += DeleteUpgrade(WeaponManager.WEAPON_DISCO);
            euros += DeleteUpgrade(WeaponManager.WEAPON_LIGHTNING);
            euros += DeleteUpgrade(WeaponManager.WEAPON_BLACK_HOLE);
            euros += DeleteUpgrade(WeaponManager.WEAPON_DEATHRAY);
            euros += DeleteUpgrade(WeaponManager.WEAPON_ZERO_GRAVITY);
            euros += DeleteUpgrade(WeaponManager.WEAPON_MONSTRO);
            euros += DeleteUpgrade(WeaponManager.WEAPON_MINI_LASER);
        }
        PlayerMoney.IncEuros(euros);
    }

    /// <summary>
    /// Category progress is the plain sum of levels, e.g. normal mode with mine 2 and rocket 1
    /// gives 3. The dungeon branch covers a separate id set, so one mode's purchases do not count
    /// toward the other's bars.
    /// </summary>
    public int GetAllExplotionsUpgrades()
    {
        if (GameMode.IsDungeonMode())
        {
            return m_weaponsLevels[WeaponManager.WEAPON_M_MINE] + 
                m_weaponsLevels[WeaponManager.WEAPON_M_SHEEP] +
                m_weaponsLevels[WeaponManager.WEAPON_M_FISH];
        }
        else
        {
            return m_weaponsLevels[WeaponManager.WEAPON_MINE] + 
                m_weaponsLevels[WeaponManager.WEAPON_ROCKET] +
                m_weaponsLevels[WeaponManager.WEAPON_GRANATOMET] +
                m_weaponsLevels[WeaponManager.WEAPON_BARREL];
        }
    }

    /// <summary>
    /// Sum of ranged-weapon levels for the current mode; the same ids are cleared by
    /// DeleteAllFireguns.
    /// </summary>
    public int GetAllFiregunsUpgrades()
    {
        if (GameMode.IsDungeonMode())
        {
            return m_weaponsLevels[WeaponManager.WEAPON_M_ARBALET] +
                m_weaponsLevels[WeaponManager.WEAPON_M_MINIGAN] +
                m_weaponsLevels[WeaponManager.WEAPON_M_GOBLIN] +
                m_weaponsLevels[WeaponManager.WEAPON_M_HAND] +
                m_weaponsLevels[WeaponManager.WEAPON_M_TESLA] +
                m_weaponsLevels[WeaponManager.WEAPON_M_DRAGON_FIRE] +
                m_weaponsLevels[WeaponManager.WEAPON_M_DRAGON_FROST];
        }
        else
        {
            return m_weaponsLevels[WeaponManager.WEAPON_CROSSBOW] +
                m_weaponsLevels[WeaponManager.WEAPON_MINIGUN] +
                m_weaponsLevels[WeaponManager.WEAPON_FIREGUN] +
                m_weaponsLevels[WeaponManager.WEAPON_GUN] +
                m_weaponsLevels[WeaponManager.WEAPON_SHOTGUN] +
                m_weaponsLevels[WeaponManager.WEAPON_LASER] +
                m_weaponsLevels[WeaponManager.WEAPON_ACID] +
                m_weaponsLevels[WeaponManager.WEAPON_GRAVITY_GUN] +
                m_weaponsLevels[WeaponManager.WEAPON_SAWGUN] +
                m_weaponsLevels[WeaponManager.WEAPON_ICEGUN];
        }
    }

    /// <summary>
    /// Sum of melee levels for the current mode; the same ids are cleared by DeleteAllMelee.
    /// </summary>
    public int GetAllMeleeUpgrades()
    {
        if (GameMode.IsDungeonMode())
        {
            return m_weaponsLevels[WeaponManager.WEAPON_M_SPEAR] +
                m_weaponsLevels[WeaponManager.WEAPON_M_SAW] +
                m_weaponsLevels[WeaponManager.WEAPON_M_HOOK_STATIC] +
                m_weaponsLevels[WeaponManager.WEAPON_M_WHEEL] +
                m_weaponsLevels[WeaponManager.WEAPON_M_CENTER_SPEAR] +
                m_weaponsLevels[WeaponManager.WEAPON_M_HAY] +
                m_weaponsLevels[WeaponManager.WEAPON_M_AXE] +
                m_weaponsLevels[WeaponManager.WEAPON_M_GUILLOTINE];
        }
        else
        {
            return m_weaponsLevels[WeaponManager.WEAPON_SAW] +
                m_weaponsLevels[WeaponManager.WEAPON_FIREAXE] +
                m_weaponsLevels[WeaponManager.WEAPON_HOOK] +
                m_weaponsLevels[WeaponManager.WEAPON_SPIKE] +
                m_weaponsLevels[WeaponManager.WEAPON_STAKE];
        }
    }

    /// <summary>
    /// Sum of the remaining levels for the current mode; the same ids are cleared by
    /// DeleteAllOther.
    /// </summary>
    public int GetAllOtherUpgrades()
    {
        if (GameMode.IsDungeonMode())
        {
            return m_weaponsLevels[WeaponManager.WEAPON_M_SPRING] +
                m_weaponsLevels[WeaponManager.WEAPON_M_GRAVITY] +
                m_weaponsLevels[WeaponManager.WEAPON_M_BLOCK] +
                m_weaponsLevels[WeaponManager.WEAPON_M_SPIDER_WEB];
        }
        else
        {
            return m_weaponsLevels[WeaponManager.WEAPON_SPRING] +
                m_weaponsLevels[WeaponManager.WEAPON_BLOCK] +
                m_weaponsLevels[WeaponManager.WEAPON_WATER] +
                m_weaponsLevels[WeaponManager.WEAPON_DISCO] +
                m_weaponsLevels[WeaponManager.WEAPON_LIGHTNING] +
                m_weaponsLevels[WeaponManager.WEAPON_BLACK_HOLE] +
                m_weaponsLevels[WeaponManager.WEAPON_DEATHRAY] +
                m_weaponsLevels[WeaponManager.WEAPON_ZERO_GRAVITY] +
                m_weaponsLevels[WeaponManager.WEAPON_MONSTRO] +
                m_weaponsLevels[WeaponManager.WEAPON_MINI_LASER];
        }
    }

    /// <summary>
    /// Hides the highlight in all four panels, including closed ones, so a selection from another
    /// tab cannot stay visible.
    /// </summary>
    public void ResetAllSelections()
    {
        ResetSelection(m_explosives);
        ResetSelection(m_fireguns);
        ResetSelection(m_melee);
        ResetSelection(m_other);
    }

    private void ResetSelection(GameObject obj)
    {
        Transform objects = obj.transform;
        // Only direct children of the panel are checked; children without WeaponInfoForUpgrade or
        // without a "selection" child are skipped.
        for (int i = 0; i < objects.childCount; i++)
        {
            WeaponInfoForUpgrade button = objects.GetChild(i).GetComponent<WeaponInfoForUpgrade>();
            if (button != null)
            {

                Transform selection = button.gameObject.transform.Find("selection");
                if (selection != null)
                {
                    selection.gameObject.SetActive(false);
                }
            }
        }
    }

    public void SaveCurrentUpgrades()
    {
        // In sandbox the levels are not written to the save, so sandbox purchases do not carry
        // into saved progress.
        if (!GameMode.GetInSandbox())
        {
            GameSave.SetUpgrades(m_weaponsLevels);
        }
    }

    /// <summary>
    /// Normal-mode lock pass: each named child of the four panels must exist, or Find returns null
    /// and the line throws. Every weapon not opened in the building GUI gets a disabled button and
    /// a hidden progressor.
    /// </summary>
    public void UpdateButtonsLocks()
    {
        LockButton(m_explosives.transform.Find("mine").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_MINE));
        LockButton(m_explosives.transform.Find("rocket").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_ROCKET));
        LockButton(m_explosives.transform.Find("bombs").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_GRANATOMET));
        LockButton(m_explosives.transform.Find("barel").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_BARREL));
        LockButton(m_fireguns.transform.Find("crossbow").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_CROSSBOW));
        LockButton(m_fireguns.transform.Find("minigun").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_MINIGUN));
        LockButton(m_fireguns.transform.Find("firegun").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_FIREGUN));
        LockButton(m_fireguns.transform.Find("gun").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_GUN));
        LockButton(m_fireguns.transform.Find("shotgun").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_SHOTGUN));
        LockButton(m_fireguns.transform.Find("laser").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_LASER));
        LockButton(m_fireguns.transform.Find("gravity").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_GRAVITY_GUN));
        LockButton(m_fireguns.transform.Find("acid").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_ACID));
        LockButton(m_fireguns.transform.Find("sawgun").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_SAWGUN));
        LockButton(m_fireguns.transform.Find("frost").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_ICEGUN));
        LockButton(m_melee.transform.Find("saw").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_SAW));
        LockButton(m_melee.transform.Find("axe").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_FIREAXE));
        LockButton(m_melee.transform.Find("hook").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_HOOK));
        LockButton(m_melee.transform.Find("spikes").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_SPIKE));
        LockButton(m_melee.transform.Find("stake").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_STAKE));
        LockButton(m_other.transform.Find("spring").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_SPRING));
        LockButton(m_other.transform.Find("block").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_BLOCK));
        LockButton(m_other.transform.Find("water").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_WATER));
        LockButton(m_other.transform.Find("lightning").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_LIGHTNING));
        LockButton(m_other.transform.Find("zero_g").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_ZERO_GRAVITY));
        LockButton(m_other.transform.Find("monstro").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_MONSTRO));
        LockButton(m_other.transform.Find("minilaser").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_MINI_LASER));
        LockButton(m_other.transform.Find("disco").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_DISCO));
        LockButton(m_other.transform.Find("deathray").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_DEATHRAY));
        LockButton(m_other.transform.Find("blackhole").gameObject, m_buildings.IsWeaponOpened(WeaponManager.WEAPON_BLACK_HOLE));
    }

    /// <summary>
    /// Dungeon lock pass over the dungeon child names; each child must exist under its panel.
    /// LockButton decides each button's state from the building GUI.
    /// </summary>
    public void UpdateDungeonButtonsLocks()
    {
        LockButton(m_explosives.transform.Find("mine").gameObject, false);
        LockButton(m_explosives.transform.Find("sheep").gameObject, false);
        LockButton(m_explosives.transform.Find("fish").gameObject, false);

        LockButton(m_fireguns.transform.Find("arbalet").gameObject, false);
        LockButton(m_fireguns.transform.Find("minigun").gameObject, false);
        LockButton(m_fireguns.transform.Find("goblin").gameObject, false);
        LockButton(m_fireguns.transform.Find("hand").gameObject, false);
        LockButton(m_fireguns.transform.Find("tesla").gameObject, false);
        LockButton(m_fireguns.transform.Find("fire dragon").gameObject, false);
        LockButton(m_fireguns.transform.Find("frost dragon").gameObject, false);

        LockButton(m_melee.transform.Find("spears").gameObject, false);
        LockButton(m_melee.transform.Find("saw").gameObject, false);
        LockButton(m_melee.transform.Find("hook").gameObject, false);
        LockButton(m_melee.transform.Find("wheel").gameObject, false);
        LockButton(m_melee.transform.Find("shield").gameObject, false);
        LockButton(m_melee.transform.Find("hay").gameObject, false);
        LockButton(m_melee.transform.Find("axe").gameObject, false);
        LockButton(m_melee.transform.Find("guilotine").gameObject, false);

        LockButton(m_other.transform.Find("spring").gameObject, false);
        LockButton(m_other.transform.Find("gravity").gameObject, false);
        LockButton(m_other.transform.Find("block").gameObject, false);
        LockButton(m_other.transform.Find("spider").gameObject, false);
    }

    private void LockButton(GameObject obj, bool interactable = false)
    {
        // The weapon id comes from the WeaponInfoForUpgrade on the object, and whether the weapon
        // is opened is asked of the building GUI by that id.
        int id = obj.GetComponent<WeaponInfoForUpgrade>().m_weaponId;
        interactable = m_buildings.IsWeaponOpened(id);
        // Both the button and its progress bar follow the opened state, so a weapon not yet opened
        // can neither be bought nor show progress.
        obj.transform.Find("button").GetComponent<Button>().interactable = interactable;
        obj.transform.Find("progresor").gameObject.SetActive(interactable);
    }

    /// <summary>
    /// First step of a reset: records the category and opens the confirm dialog. Nothing is deleted
    /// until DoReset runs.
    /// </summary>
    public void SetResetExplosives()
    {
        m_resetMode = RESET_EXPLOSIVES;
        m_resetMenu.SetActive(true);

        UISounds.PlayGuiButton ();
    }

    public void SetResetFireguns()
    {
        m_resetMode = RESET_FIREGUNS;
        m_resetMenu.SetActive(true);

        UISounds.PlayGuiButton ();
    }

    public void SetResetMelee()
    {
        m_resetMode = RESET_MELEE;
        m_resetMenu.SetActive(true);

        UISounds.PlayGuiButton ();
    }

    public void SetResetOther()
    {
        m_resetMode = RESET_OTHER;
        m_resetMenu.SetActive(true);

        UISounds.PlayGuiButton();
    }

    public void DoReset()
    {
        // In sandbox the whole body is skipped, so nothing is refunded or saved and the confirm
        // dialog stays open.
        if (!GameMode.GetInSandbox())
        {
            // With RESET_NONE nothing is deleted, but the menu still closes and the save is still
            // written.
            switch (m_resetMode)
            {
                case RESET_EXPLOSIVES:
                    DeleteAllExplosive();
                    break;
                case RESET_FIREGUNS:
                    DeleteAllFireguns();
                    break;
                case RESET_MELEE:
                    DeleteAllMelee();
                    break;
                case RESET_OTHER:
                    DeleteAllOther();
                    break;
                default:
                    break;
            }

            HideResetMenu();

            SetProgressor(transform.Find("categories/b_explosives").gameObject, GetAllExplotionsUpgrades());
            SetProgressor(transform.Find("categories/b_fireguns").gameObject, GetAllFiregunsUpgrades());
            SetProgressor(transform.Find("categories/b_melee").gameObject, GetAllMeleeUpgrades());
            SetProgressor(transform.Find("categories/b_other").gameObject, GetAllOtherUpgrades());

            // Saves the cleared levels right away, along with story objects, since DeleteUpgrade
            // also removed the matching grid objects.
            GameSave.SetUpgrades(m_weaponsLevels);
            GameSave.SaveStoryObjects();

            // Dungeon melee and other resets clear WEAPON_M_WHEEL and WEAPON_M_GRAVITY, the same
            // two ids that make UpgradeWeapon refresh the building GUI.
            if ((m_resetMode == RESET_OTHER || m_resetMode == RESET_MELEE) && GameMode.IsDungeonMode())
            {
                GUIManager.instance.GetBuildingGUI().UpdateOpenedWeapons(false, false);
            }
        }
    }

    /// <summary>
    /// Also called from DoReset, so confirming a reset plays the button sound through here.
    /// </summary>
    public void HideResetMenu()
    {
        m_resetMenu.SetActive(false);

        UISounds.PlayGuiButton();
    }
}
