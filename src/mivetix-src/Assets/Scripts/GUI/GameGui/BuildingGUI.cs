/*
 * Runs the weapon panel used while building. Init picks one of four GUI roots by game mode and
 * caches that root's category containers and buttons. It also builds two flag arrays, indexed by
 * weapon id, for opened weapons and weapons to show as new. UpdateOpenedWeapons turns those flags,
 * live scene checks for single-instance items, and per-mode closures into each button's
 * interactable state, and marks newly unlocked weapons to blink. The Show* methods switch
 * categories in a cycle: each hides every tab, swaps its own category button for the next one's,
 * and refreshes blinks. Init must run before any other member, because nearly every field and the
 * static instance are set only there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingGUI : MonoBehaviour
{
	/// <summary>
	/// Assigned only as the last step of Init, so instance returns null until an Init call has
	/// finished all its lookups.
	/// </summary>
	private static BuildingGUI m_instance = null;

	public static BuildingGUI instance
	{
		get { return m_instance; }
	}
	
	/// <summary>
	/// Inspector-assigned layout roots. Init activates the one that matches the game mode and hides
	/// the others. m_handGUI is only switched on here, in mode 5, and never switched off.
	/// </summary>
	[SerializeField]
	private GameObject m_labGUI;
	[SerializeField]
	private GameObject m_medievalGUI;
	[SerializeField]
	private GameObject m_sanboxGUI;
	[SerializeField]
	private GameObject m_handGUI;
	
	/// <summary>
	/// Panel that holds the Clear_* buttons. UpdateText and PrepareDesertMode find its children by
	/// name.
	/// </summary>
	private GameObject m_clearZonesPanel;
	
	/// <summary>
	/// Category container whose children are weapon buttons, scanned by the blink and unlock
	/// passes. It stays null in hand mode unless a lazy lookup fills it.
	/// </summary>
	private GameObject m_fireguns;
	private Animator m_firegunsAnim;
	
	/// <summary>
	/// Animator of whichever start button Init re-enabled, the dungeon one or the regular one. Its
	/// 'hiden' bool shows and hides that button.
	/// </summary>
	private Animator m_startGameAnim;
	private Animator m_clearAnim;
	
	/// <summary>
	/// Main category containers under the mode root. None of them is found in hand mode.
	/// </summary>
	private GameObject m_explosives;
	private GameObject m_meleeweapons;
	private GameObject m_other;
	private GameObject m_other2;
	
	/// <summary>
	/// Containers that exist only in the sandbox layout (modes 2, 3 and 6) and stay null otherwise.
	/// This is why HideAllWeaponsTabs and GetButtonsHolders null-check them.
	/// </summary>
	private GameObject m_otherMedieval;
	private GameObject m_otherMedieval2;
	private GameObject m_firegunsMedieval;
	private GameObject m_explosivesMedieval;
	private GameObject m_meleeMedieval;
	
	/// <summary>
	/// Hand-mode weapon pages and their page buttons, set only in mode 5 and swapped by
	/// ShowOtherHand.
	/// </summary>
	private GameObject m_otherHandMobile;
	private GameObject m_other2HandMobile;
	private GameObject m_otherBHandMobile;
	private GameObject m_otherB2HandMobile;
	
	/// <summary>
	/// Filled by InitObject. Modes 1 and 4 get one block and one teleport button. Modes 2, 3 and 6
	/// get two of each: the main one, then the otherMedieval copy at index 1. Hand mode gets one
	/// teleport button and no block button.
	/// </summary>
	private List<Button> m_teleport = new List<Button>();
	private List<Button> m_block = new List<Button>();
	
	private bool m_inited;
	private bool m_showForMobile;
	
	/// <summary>
	/// Category-switch buttons. The Show* methods keep one of them visible at a time, and it leads
	/// to the next category.
	/// </summary>
	private Button m_bFireguns;
	
	private Button m_bExplosives;
	private Button m_bExplosivesMedieval;
	
	private Button m_bMeleeweapons;
	private Button m_bMeleeweaponsMedieval;
	
	private Button m_bOther;
	private Button m_bOther2;
	
	/// <summary>
	/// This and the other Medieval-suffixed buttons are found only in modes 2, 3 and 6.
	/// </summary>
	private Button m_bFiregunsMedieval;
	
	private Button m_bOtherMedieval;
	private Button m_bOtherMedieval2;
	
	private WeaponInfo m_weaponInfo;

    /// <summary>
    /// Header for the current category. Each Show* sets its text, and HideAllWeaponsTabs fires its
    /// animator's 'need_show' trigger.
    /// </summary>
    private Text m_categoryName;
    private Animator m_categoryInfoAnim;
    
    /// <summary>
    /// Single-instance item buttons used by the Enable/Disable pairs. Which of them exist depends
    /// on the mode, as resolved in InitObject.
    /// </summary>
    private Button m_disco;
    private Button m_dragonFire;
    private Button m_dragonFrost;
    
    private Text m_countMobileStarts;

    /// <summary>
    /// Marker placed over a weapon button. The delay counter is set to 2 on hide and counted down
    /// in Update. Showing is allowed only while it is negative.
    /// </summary>
    private Transform m_weaponSelection;
    private int m_weaponSelectionDelay;

    /// <summary>
    /// Placement grid found by name in Init. Every tab switch asks it to sell the selected weapon,
    /// and the clear-zones panel pauses its selection.
    /// </summary>
    private PlacementGrid p_grid;
    // Use this for initialization
    private void Start()
    {
        // Only resets the flag. All hierarchy lookups happen in Init, which has to run before
        // other members use the cached references.
        m_inited = false;
    }

    //9 - axe
    //8 - teleport
    //7 - gravity gun

    private bool[] m_gunsOpened = new bool[77];
    /// <summary>
    /// Both arrays are indexed directly by weapon id, so ids must lie between 0 and 76. An id such
    /// as 100, which GetWeaponNameById knows, would throw IndexOutOfRangeException here.
    /// m_gunsOpened marks unlocked weapons and m_gunsNeedToBlink marks those still to be flagged as
    /// new.
    /// </summary>
    private bool[] m_gunsNeedToBlink = new bool[77];

    /// <summary>
    /// Resolves everything by hierarchy path, so each named child must exist: Transform.Find
    /// returns null for a missing path, and the following .gameObject or GetComponent call then
    /// throws. The order matters. p_grid and the category fields are set before ShowExplosives uses
    /// them, and the flag arrays are reset afterwards. UpdateOpenedWeapons then runs with addBlink
    /// false, so nothing starts out marked as new.
    /// </summary>
    public void Init()
    {
        // Subtree name used in the paths below. A mode outside 1 to 6 keeps 'lab' and leaves all
        // four roots untouched.
        string millitaryName = "lab";

        // Mode 1 uses the lab root, mode 4 the medieval root, modes 2, 3 and 6 the sandbox root,
        // and mode 5 the hand root.
        switch(GameMode.GetGameMode())
        {
            case 1:
                millitaryName = "lab";
                
                m_medievalGUI.SetActive(false);
                m_sanboxGUI.SetActive(false);
                m_labGUI.SetActive(true);  
                break;
            case 4:
                millitaryName = "medieval";
                
                m_medievalGUI.SetActive(true);
                m_sanboxGUI.SetActive(false);
                m_labGUI.SetActive(false);
                break;
            // The three sandbox modes share one layout, which also carries the Medieval-suffixed
            // categories looked up further down.
            case 2:
            case 3:
            case 6:
                millitaryName = "sandbox";
                
                m_medievalGUI.SetActive(false);
                m_sanboxGUI.SetActive(true);
                m_labGUI.SetActive(false);
                break;
            // Hand mode replaces the category containers with two weapon pages and two page
            // buttons under 'hand'.
            case 5:
                millitaryName = "hand";

                m_medievalGUI.SetActive(false);
                m_sanboxGUI.SetActive(false);
                m_labGUI.SetActive(false);
                m_handGUI.SetActive(true);
                
                m_otherHandMobile = transform.Find("hand/weapons1").gameObject;
                m_other2HandMobile = transform.Find("hand/weapons2").gameObject;
                m_otherBHandMobile = transform.Find("hand/b_other").gameObject;
                m_otherB2HandMobile = transform.Find("hand/b_other2").gameObject;

                // Until armory tutorial progress reaches 9, both pages and both page buttons stay
                // hidden. From 9 on, ShowOtherHand(true) opens the first page, which also plays
                // the category sound.
                if(GameSave.GetArmoryTutorialProgress() < 9) {
                    m_handGUI.transform.Find("weapons1").gameObject.SetActive(false);
                    m_handGUI.transform.Find("weapons2").gameObject.SetActive(false);
                    m_handGUI.transform.Find("b_other").gameObject.SetActive(false);
                    m_handGUI.transform.Find("b_other2").gameObject.SetActive(false);
                } else {
                    ShowOtherHand(true);
                }
                break;
        }    

        m_clearZonesPanel = transform.Find("ClearZonesPanel").gameObject;
        
        // Skipped in hand mode, so these containers and the fireguns animator stay null there.
        if (!GameMode.IsHandMode()) {
            m_explosives = transform.Find(millitaryName + "/explosives").gameObject;
            m_fireguns = transform.Find(millitaryName + "/fireguns").gameObject;
            m_meleeweapons = transform.Find(millitaryName + "/meleeweapons").gameObject;
            m_other = transform.Find(millitaryName + "/other").gameObject;

            m_firegunsAnim = transform.Find(millitaryName + "/b_fireguns").GetComponent<Animator>();
        } else {
        
        }

        // Both start buttons are hidden first, then only the one for the current dungeon state is
        // re-enabled below.
        transform.Find("b_StartGame_dungeon").gameObject.SetActive(false);
        transform.Find("b_StartGame").gameObject.SetActive(false);
        
        if (GameMode.IsDungeonMode())
        {
            m_startGameAnim = transform.Find("b_StartGame_dungeon").GetComponent<Animator>();
        }
        else
        {
            m_startGameAnim = transform.Find("b_StartGame").GetComponent<Animator>();
        }
        
        m_startGameAnim.gameObject.SetActive(true);
        
        m_clearAnim = transform.Find("_ClearZones").GetComponent<Animator>();
        
        if (!GameMode.IsHandMode()) {
            m_other2 = transform.Find(millitaryName + "/other_2").gameObject;
            m_bOther2 = transform.Find(millitaryName + "/b_other2").GetComponent<Button>();

            // Sandbox-only lookups for the extra explosives and melee tab buttons and containers.
            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_other2 = transform.Find(millitaryName + "/other_2").gameObject;
                m_bOther2 = transform.Find(millitaryName + "/b_other2").GetComponent<Button>();

                m_bExplosivesMedieval = transform.Find(millitaryName + "/b_exposives2").gameObject.GetComponent<Button>();
                m_bMeleeweaponsMedieval = transform.Find(millitaryName + "/b_meleeweaponsMedival").gameObject.GetComponent<Button>();
                m_meleeMedieval = transform.Find(millitaryName + "/meleeweapons2").gameObject;
                m_explosivesMedieval = transform.Find(millitaryName + "/explosivesMedeival").gameObject;
            }
        }
        
        // The selection marker starts hidden and parented to this object.
        m_weaponSelection = transform.Find("weapon_selection");
        m_weaponSelection.gameObject.SetActive(false);

        m_categoryName = transform.Find("CategoryInfo").Find("name").GetComponent<Text>();
        m_categoryInfoAnim = transform.Find("CategoryInfo").GetComponent<Animator>();

        // The category buttons are found only outside hand mode. HideAllWeaponsTabs and the Show*
        // methods rely on them.
        if (!GameMode.IsHandMode()) {
            m_bFireguns = transform.Find(millitaryName + "/b_fireguns").GetComponent<Button>();

            m_bExplosives = transform.Find(millitaryName + "/b_exposives").GetComponent<Button>();
        
            m_bMeleeweapons = transform.Find(millitaryName + "/b_meleeweapons").GetComponent<Button>();
        
            m_bOther = transform.Find(millitaryName + "/b_other").GetComponent<Button>();

            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_otherMedieval = transform.Find(millitaryName + "/otherMedieval").gameObject;
                m_otherMedieval2 = transform.Find(millitaryName + "/otherMedieval_2").gameObject;
                m_bOtherMedieval2 = transform.Find(millitaryName + "/b_otherMedieval2").GetComponent<Button>();
                m_firegunsMedieval = transform.Find(millitaryName + "/firegunsMedieval").gameObject;
                m_bOtherMedieval = transform.Find(millitaryName + "/b_otherMedieval").GetComponent<Button>();
                m_bFiregunsMedieval = transform.Find(millitaryName + "/b_firegunsMedieval").GetComponent<Button>();
            }
        }
        
        // Needs m_clearZonesPanel, which was found earlier in this method.
        SetClearZonesActive(false);

        // Must run after the mode root is known, since it rebuilds the same path prefix from the
        // mode.
        InitObject();

        // p_grid has to be set before ShowExplosives, which asks the grid to sell its selection.
        p_grid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

        m_weaponInfo = transform.Find("WeaponInfo").GetComponent<WeaponInfo>();
        
        // Both this call and ShowExplosives return at once in hand mode.
        HideAllWeaponsTabs();

        // Opens the explosives tab as the starting category. Outside sandbox modes this swaps the
        // explosives button for the fireguns button.
        ShowExplosives();
        
        // Clears both flag arrays, then opens ids 0 and 62, which GetWeaponNameById names 'mine'
        // and 'm_mine', as the starting weapons.
        for (int i = 0; i < 77; i++)
        {
            m_gunsOpened[i] = false;
            m_gunsNeedToBlink[i] = false;
        }
        m_gunsOpened[0] = true;
        m_gunsOpened[62] = true;   

        // UpdateButtonsLock finds the Canvas GUIManager by name, so that object must exist when
        // Init runs.
        UpdateButtonsLock();
        // updateUpgrades is false because the lock refresh has just run. addBlink is false so the
        // starting unlocks are not marked as new.
        UpdateOpenedWeapons(false, false);


        // Pairs with the removal in OnDestroy. UpdateText is then called directly so the labels
        // are right before any language change.
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText();

        // Mode 3 also hides the walls and ceiling clear buttons.
        if(GameMode.GetGameMode() == 3) {
        	PrepareDesertMode();
        }

        // Published last, so instance is non-null only once every lookup above has succeeded.
        m_instance = this;
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Collects the buttons that the Enable/Disable methods toggle. postfix picks the mode root and
    /// postfix2 the fireguns suffix. For example, mode 4 reads 'medieval/fireguns/b_dragonFire',
    /// while mode 2 reads 'sandbox/firegunsMedieval/b_dragonFire'. Each call appends to m_block and
    /// m_teleport, so running Init twice adds further entries.
    /// </summary>
    private void InitObject()
    {
        string postfix = string.Empty;
        string postfix2 = string.Empty;
        int curMode = GameMode.GetGameMode();

		switch(curMode)
		{
			case 1:
				postfix = "lab";
				break;
			case 4:
				postfix = "medieval";
				break;
			case 2:
            case 3:
            case 6:
				postfix = "sandbox";
				postfix2 = "Medieval";

				break;
            case 5:
                postfix = "hand";
                break;
		}

		// blocks
		if (!GameMode.IsHandMode()) {
		    m_block.Add(transform.Find(postfix + "/other/b_block").GetComponent<Button>());
		    m_teleport.Add(transform.Find(postfix + "/other/b_teleport").GetComponent<Button>());

            // Sandbox modes have a second block and teleport button under otherMedieval. They
            // become index 1 in the lists, which the Enable methods below index into.
            if (curMode == 2 || curMode == 3 || GameMode.GetGameMode() == 6)
            {
                m_block.Add(transform.Find(postfix + "/otherMedieval/b_block").GetComponent<Button>());
                m_teleport.Add(transform.Find(postfix + "/otherMedieval/b_teleport").GetComponent<Button>());
            }

		    // The lab layout has no dragon buttons, so m_dragonFire and m_dragonFrost stay null in
		    // mode 1.
		    if (curMode != 1) {
		        m_dragonFire = transform.Find(postfix + "/fireguns" + postfix2 + "/b_dragonFire").GetComponent<Button>();
		        m_dragonFrost = transform.Find(postfix + "/fireguns" + postfix2 + "/b_dragonFrost").GetComponent<Button>();   
		    }
		    
		    // The medieval layout has no disco button, so m_disco stays null in mode 4.
		    if (curMode != 4) {
		        m_disco = transform.Find(postfix + "/other_2/b_discoBall").GetComponent<Button>();
		    }
        } else {
            // Hand mode keeps its teleport and disco buttons on the two weapon pages instead of in
            // category containers.
            m_teleport.Add(transform.Find(postfix + "/weapons2/b_teleport").GetComponent<Button>());

            m_disco = transform.Find(postfix + "/weapons1/b_discoBall").GetComponent<Button>();
        }
    }

    /// <summary>
    /// Rewrites the five clear-zone labels from localization keys. It runs once from Init and again
    /// on every language-change event, and passes Language.NULL as every call in this class does.
    /// </summary>
    private void UpdateText()
    {
        m_clearZonesPanel.transform.Find("Clear_all").Find("Text").GetComponent<Text>().text = Localization.GetText("all_zones", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_walls").Find("Text").GetComponent<Text>().text = Localization.GetText("walls_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_center").Find("Text").GetComponent<Text>().text = Localization.GetText("center_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_ceiling").Find("Text").GetComponent<Text>().text = Localization.GetText("roof_text", Language.NULL);
        m_clearZonesPanel.transform.Find("Clear_floor").Find("Text").GetComponent<Text>().text = Localization.GetText("floor_text", Language.NULL);
    }

    /// <summary>
    /// Sets the 'new' bool on the 'avaible' animator of each child whose id is flagged in
    /// m_gunsNeedToBlink, skipping children without a WeaponButton. With onlyCheckCategoryButton
    /// true, no child animator is written. The bool is only ever set to true here, so clearing a
    /// flag does not turn off an animator that is already set.
    /// </summary>
    public void ShowExplosivesBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for(int i = 0; i < m_explosives.transform.childCount; i++)
        {
            tmpGun = m_explosives.transform.GetChild(i).gameObject;
            if(tmpGun.GetComponent<WeaponButton>() == null) {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;
            
            if(m_gunsNeedToBlink[gunId]) {
                if(!onlyCheckCategoryButton) {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }
            
                haveNewerGun = true;
            }
        }
    }

    /// <summary>
    /// Same scan as ShowExplosivesBlink, over the fireguns container.
    /// </summary>
    public void ShowFiregunsBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_fireguns.transform.childCount; i++)
        {
            tmpGun = m_fireguns.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }
    }

    /// <summary>
    /// Same scan, over the meleeweapons container.
    /// </summary>
    public void ShowMeleeWeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_meleeweapons.transform.childCount; i++)
        {
            tmpGun = m_meleeweapons.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }
    }

    /// <summary>
    /// Same scan, over the other container.
    /// </summary>
    public void ShowOtherWeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_other.transform.childCount; i++)
        {
            tmpGun = m_other.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }
    }

    /// <summary>
    /// Same child scan over other_2. Afterwards it sets the b_other2 category button's 'new' bool
    /// to whether any child was flagged, so the button also turns off once no child is flagged. For
    /// example, children flagged false, true, false give true, and all false give false.
    /// </summary>
    public void ShowOther2WeaponsBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_other2.transform.childCount; i++)
        {
            tmpGun = m_other2.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }

        m_bOther2.transform.Find("avaible").GetComponent<Animator>().SetBool("new", haveNewerGun);
    }

    /// <summary>
    /// Same as ShowOther2WeaponsBlink, but over otherMedieval, driving the b_otherMedieval category
    /// button.
    /// </summary>
    public void ShowOtherMedievalBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_otherMedieval.transform.childCount; i++)
        {
            tmpGun = m_otherMedieval.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }

        m_bOtherMedieval.transform.Find("avaible").GetComponent<Animator>().SetBool("new", haveNewerGun);
    }

    /// <summary>
    /// Same as ShowOther2WeaponsBlink, but over firegunsMedieval, driving the b_firegunsMedieval
    /// category button.
    /// </summary>
    public void ShowFiregunsMedievalBlink(bool onlyCheckCategoryButton = false)
    {
        bool haveNewerGun = false;
        GameObject tmpGun = null;

        for (int i = 0; i < m_firegunsMedieval.transform.childCount; i++)
        {
            tmpGun = m_firegunsMedieval.transform.GetChild(i).gameObject;
            if (tmpGun.GetComponent<WeaponButton>() == null)
            {
                continue;
            }
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            if (m_gunsNeedToBlink[gunId])
            {
                if (!onlyCheckCategoryButton)
                {
                    tmpGun.transform.Find("avaible").GetComponent<Animator>().SetBool("new", true);
                }

                haveNewerGun = true;
            }
        }

        m_bFiregunsMedieval.transform.Find("avaible").GetComponent<Animator>().SetBool("new", haveNewerGun);
    }

    /// <summary>
    /// Opens all 77 ids, then refreshes with upgrade locks but with addBlink false, so none of them
    /// is marked as new.
    /// </summary>
    public void OpenAllWeapons()
    {
        for (int i = 0; i < 77; i++)
        {
            m_gunsOpened[i] = true;
        }
        UpdateOpenedWeapons(true, false);
    }

    /// <summary>
    /// Recomputes every weapon button's interactable state from m_gunsOpened and live scene state,
    /// container by container, and returns at once in mode 5. A weapon is marked to blink only on
    /// the closed-to-open edge: it must be opened, its button still non-interactable, and addBlink
    /// true. Example: after OpenWeapon(5), a disabled button with id 5 gets m_gunsNeedToBlink[5] =
    /// true and is then enabled. A second call finds it interactable and adds no blink.
    /// </summary>
    public void UpdateOpenedWeapons(bool updateUpgrades = true, bool addBlink = true)
    {
        if (GameMode.GetGameMode() == 5) {
            return;
        }
        
        GameObject tmpGun = null;
        
        for (int i = 0; i < m_explosives.transform.childCount; i++)
        {
            tmpGun = m_explosives.transform.GetChild(i).gameObject;

            if(tmpGun.GetComponent<WeaponButton>() == null) {
                continue;
            }
            
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            // Reads interactable before the assignment below. If the two steps were swapped, the
            // closed-to-open edge would never be seen and no newly opened weapon would be flagged.
            if (m_gunsOpened[gunId] && !tmpGun.GetComponent<Button>().interactable && addBlink == true)
            {
                m_gunsNeedToBlink[gunId] = true;
            }

			// When WeaponsCounter reports the weapon as ended, the button keeps its current state
			// rather than taking the opened flag.
			if(!WeaponsCounter.IsWeaponEnded(gunId)) {
           		tmpGun.GetComponent<Button>().interactable = m_gunsOpened[gunId];
			}

			// In mode 3, DestroyerMode can force a button off. This check comes after the opened
			// flag is applied so that it wins.
			if (GameMode.GetGameMode() == 3)
			{
				if (DestroyerMode.IsWeaponClosed(gunId))
				{
					tmpGun.GetComponent<Button>().interactable = false;
				}
			}
        }

        // Same three steps for the fireguns container: blink edge, opened flag unless ended, then
        // the mode 3 closure.
        for (int i = 0; i < m_fireguns.transform.childCount; i++)
        {
            tmpGun = m_fireguns.transform.GetChild(i).gameObject;

            if(tmpGun.GetComponent<WeaponButton>() == null) {
                continue;
            }
            
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;
            //Shooter Weapons
            if (m_gunsOpened[gunId] && !tmpGun.GetComponent<Button>().interactable && addBlink == true)
            {
                m_gunsNeedToBlink[gunId] = true;
            }
            
            if(!WeaponsCounter.IsWeaponEnded(gunId)) {
                tmpGun.GetComponent<Button>().interactable = m_gunsOpened[gunId];
            }

			if (GameMode.GetGameMode() == 3)
			{
				if (DestroyerMode.IsWeaponClosed(gunId))
				{
					tmpGun.GetComponent<Button>().interactable = false;
				}
			}
        }

        // Same three steps for the melee container.
        for (int i = 0; i < m_meleeweapons.transform.childCount; i++)
        {
            tmpGun = m_meleeweapons.transform.GetChild(i).gameObject;
            if(tmpGun.GetComponent<WeaponButton>() == null) {
                continue;
            }
            
            int gunId = tmpGun.GetComponent<WeaponButton>().m_weaponId;
            if (m_gunsOpened[gunId] && !tmpGun.GetComponent<Button>().interactable && addBlink == true)
            {
                m_gunsNeedToBlink[gunId] = true;
            }
            if(!WeaponsCounter.IsWeaponEnded(gunId)) {
                tmpGun.GetComponent<Button>().interactable = m_gunsOpened[gunId];
            }

			if (GameMode.GetGameMode() == 3)
			{
				if (DestroyerMode.IsWeaponClosed(gunId))
				{
					tmpGun.GetComponent<Button>().interactable = false;
				}
			}
        }

        // The other container adds availability checks for items that may exist only once in the
        // scene.
        for (int i = 0; i < m_other.transform.childCount; i++)
        {
            tmpGun = m_other.transform.GetChild(i).gameObject;

            if(tmpGun.GetComponent<WeaponButton>() == null) {
                continue;
            }
            
            int weaponId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

            // Covers single-instance items. The block (11) is unavailable once the grid holds a
            // block, the disco (23) once it holds a disco, and a teleport (8 or 63) while
            // TeleportManager reports one exists.
            bool isAvailableGun = true;
            
            //block
            if(weaponId == 11) {
                // The grid and the Managers object are found by name for each matching child, so
                // both must exist in the scene.
                GameObject tmpBlock = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetBlock();
                if(tmpBlock != null) {
                    isAvailableGun = false;
                }
            }

            if (weaponId == 23)
            {
                GameObject disco = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetDisco();
                if (disco != null)
                {
                    isAvailableGun = false;
                }
            }

            //teleport
            if(weaponId == 8 || weaponId == 63) {
                isAvailableGun = !GameObject.Find("Managers").GetComponent<TeleportManager>().IsTeleportExist();
            }
            
            // Unavailable items are never marked to blink, even when their opened flag is set.
            if (m_gunsOpened[weaponId] && !tmpGun.GetComponent<Button>().interactable && addBlink == true
                    && isAvailableGun)
            {
                m_gunsNeedToBlink[weaponId] = true;
            }
            
            // An unavailable item is forced off even if it is opened and not ended. An available
            // one follows the same rule as the other containers.
            if(isAvailableGun) {
                if(!WeaponsCounter.IsWeaponEnded(weaponId)) {
               	    tmpGun.GetComponent<Button>().interactable = m_gunsOpened[weaponId];
                }
            } else {
                tmpGun.GetComponent<Button>().interactable = false;
            }

			if (GameMode.GetGameMode() == 3)
			{
				if (DestroyerMode.IsWeaponClosed(weaponId))
				{
					tmpGun.GetComponent<Button>().interactable = false;
				}
			}
			
            // Both wheel buttons stay off while the upgrade level of weapon 42 is exactly 1. Any
            // other level leaves the state computed above.
            if (tmpGun.name == "b_wheel" || tmpGun.name == "b_wheel_r")
            {
                int actualLevel = GUIManager.instance.GetUpgradesGUI().GetWeaponLevel(42);
                if(actualLevel == 1)
                {
                    tmpGun.GetComponent<Button>().interactable = false;
                }
            }
        }
        
        // other_2 is scanned only in modes 1, 3 and 4, so in modes 2 and 6 its buttons are left as
        // they are.
        if (GameMode.GetGameMode() == 1 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 4)
        {
            for (int i = 0; i < m_other2.transform.childCount; i++)
            {
                tmpGun = m_other2.transform.GetChild(i).gameObject;

                if(tmpGun.GetComponent<WeaponButton>() == null) {
                    continue;
                }
                
                int weaponId = tmpGun.GetComponent<WeaponButton>().m_weaponId;

                bool isAvailableGun = true;
                // Only the disco (23) has a single-instance check in this container.
                if (weaponId == 23)
                {
                    GameObject disco = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().GetDisco();
                    if (disco != null)
                    {
                        isAvailableGun = false;
                    }
                }
                if (m_gunsOpened[weaponId] && !tmpGun.GetComponent<Button>().interactable && addBlink && isAvailableGun)
                {
                    m_gunsNeedToBlink[weaponId] = true;
                }
                if (isAvailableGun) {
                    if(!WeaponsCounter.IsWeaponEnded(weaponId)) {
                        tmpGun.GetComponent<Button>().interactable = m_gunsOpened[weaponId];
                    }
                } else {
                    tmpGun.GetComponent<Button>().interactable = false;
                }
                
                // The three gravity buttons stay off while the upgrade level of weapon 40 is
                // exactly 1.
                if (tmpGun.name == "b_gravity_d" || tmpGun.name == "b_gravity_l" || tmpGun.name == "b_gravity_r")
                {
                    int actualLevel = GUIManager.instance.GetUpgradesGUI().GetWeaponLevel(40);
                    if(actualLevel == 1)
                    {
                        tmpGun.GetComponent<Button>().interactable = false;
                    }
                }

				if (GameMode.GetGameMode() == 3)
				{
					if (DestroyerMode.IsWeaponClosed(weaponId))
					{
						tmpGun.GetComponent<Button>().interactable = false;
					}
				}
            }
        }   
        
        // Callers that have just refreshed the upgrade locks pass false to skip the extra
        // GUIManager lookup.
        if (updateUpgrades)
        {
            UpdateButtonsLock();       
        }
    }

    private void SetClearZonesActive(bool flag)
    {
        m_clearZonesPanel.SetActive(flag);
    }

	/// <summary>
	/// Opens the panel, stops grid selection, and switches the input menu. The gamepad controller
	/// on the panel is shown only when the current input is a gamepad. HideClearZones reverses the
	/// first three steps.
	/// </summary>
	public void ShowClearZones()
	{		
        SetClearZonesActive(true);

        p_grid.IgnoreSelection();

        MyInputManager.instance.ChangeMenu(MenuType.CLEAR_ZONE);

        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            transform.Find("ClearZonesPanel").GetComponent<ClearZoneControllerInput>().Show();
        }
	}

	/// <summary>
	/// Closes the panel, resumes grid selection, and returns the input menu to INGAME.
	/// </summary>
	public void HideClearZones()
	{
        SetClearZonesActive(false);

        p_grid.StopIgnoreSelection();

        MyInputManager.instance.ChangeMenu(MenuType.INGAME);

	}

    /// <summary>
    /// Keeps the panel open when the pointer is horizontally within the _ClearZones button's rect
    /// and above its top edge, and closes it otherwise. Example: with a rect from x -50 to 50 and a
    /// top of 20, a local point (10, 40) keeps it open, while (10, 10) or (80, 40) closes it.
    /// </summary>
    public void HideClearZonesAfterButton()
    {
        Rect rect = transform.Find("_ClearZones").GetComponent<RectTransform>().rect;
        // The mouse position goes from screen to world through the final camera, then into the
        // button's local space, so it can be compared with the button's own rect.
        Vector2 position = (Vector2)transform.Find("_ClearZones").GetComponent<RectTransform>().InverseTransformPoint(MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition));
        if (position.x > rect.xMin && position.x < rect.xMax && position.y > rect.yMax)
            return;
        HideClearZones();
    }

    /// <summary>
    /// Turns off every block button gathered by InitObject, which is none in hand mode.
    /// </summary>
    public void DisableBlockButton()
    {
        m_block.ForEach(x => x.interactable = false);
    }

    /// <summary>
    /// When both dummy flags in GameSave are set, every block button is enabled. Otherwise only one
    /// is: for type 11, index 0 if IsWeapoinIdLab accepts its id and index 1 otherwise; for type 57
    /// the reverse. Index 1 exists only in modes 2, 3 and 6. Other types enable nothing.
    /// </summary>
    public void EnableBlockButton(int weaponType)
    {
        if (GameSave.labDummyDestroyed && GameSave.dungeonDummyDestroyed)
        {
            m_block.ForEach(x => x.interactable = true);
            // OnPointerExit(null) clears any hover look the button kept from before it was
            // disabled.
            m_block.ForEach(x => x.OnPointerExit(null));
        }
        else if (weaponType == 11)
        {
            if (Game.instance.placementGrid.IsWeapoinIdLab(m_block[0].GetComponent<WeaponButton>().m_weaponId))
            {
                m_block[0].interactable = true;
                m_block[0].OnPointerExit(null);
            }
            else
            {
                m_block[1].interactable = true;
                m_block[1].OnPointerExit(null);
            }
        }
        else if (weaponType == 57)
        {
            if (!Game.instance.placementGrid.IsWeapoinIdLab(m_block[0].GetComponent<WeaponButton>().m_weaponId))
            {
                m_block[0].interactable = true;
                m_block[0].OnPointerExit(null);
            }
            else
            {
                m_block[1].interactable = true;
                m_block[1].OnPointerExit(null);
            }
        }
    }
    
    /// <summary>
    /// m_disco is null in mode 4, so the disco toggles apply to the other modes.
    /// </summary>
    public void DisableDiscoButton()
    {
        m_disco.interactable = false;
    }

    public void EnableDiscoButton()
    {
        m_disco.interactable = true;
        m_disco.OnPointerExit(null);
    }
    
    /// <summary>
    /// m_dragonFire is set only outside mode 1 and hand mode.
    /// </summary>
    public void DisableDragonFireButton()
    {
        m_dragonFire.interactable = false;
    }

    public void EnableDragonFireButton()
    {
        m_dragonFire.interactable = true;
        m_dragonFire.OnPointerExit(null);
    }
    
    /// <summary>
    /// The frost button is null-checked, so in mode 1 and hand mode this method and its Enable
    /// counterpart change nothing.
    /// </summary>
    public void DisableDragonFrostButton()
    {
        if(m_dragonFrost != null) {
            m_dragonFrost.interactable = false;
        }
    }

    public void EnableDragonFrostButton()
    {
        if(m_dragonFrost != null) {
            m_dragonFrost.interactable = true;
            m_dragonFrost.OnPointerExit(null);
        }
    }

    /// <summary>
    /// Turns off every teleport button, which is one or two depending on the mode.
    /// </summary>
    public void DisableTeleportButton()
    {
        m_teleport.ForEach(x => x.interactable = false);
    }

    /// <summary>
    /// Same selection as EnableBlockButton, with types 8 and 63 choosing the teleport button whose
    /// id IsWeapoinIdLab accepts or rejects. As there, index 1 exists only in sandbox modes, and
    /// other types enable nothing.
    /// </summary>
    public void EnableTeleportButton(int weaponType)
    {
        if (GameSave.labDummyDestroyed && GameSave.dungeonDummyDestroyed)
        {
            m_teleport.ForEach(x => x.interactable = true);
            m_teleport.ForEach(x => x.OnPointerExit(null));
        }
        else if (weaponType == 8)
        {
            if (Game.instance.placementGrid.IsWeapoinIdLab(m_teleport[0].GetComponent<WeaponButton>().m_weaponId))
            {
                m_teleport[0].interactable = true;
                m_teleport[0].OnPointerExit(null);
            }
            else
            {
                m_teleport[1].interactable = true;
                m_teleport[1].OnPointerExit(null);
            }
        }
        else if (weaponType == 63)
        {
            if (!Game.instance.placementGrid.IsWeapoinIdLab(m_teleport[0].GetComponent<WeaponButton>().m_weaponId))
            {
                m_teleport[0].interactable = true;
                m_teleport[0].OnPointerExit(null);
            }
            else
            {
                m_teleport[1].interactable = true;
                m_teleport[1].OnPointerExit(null);
            }
        }
    }

    /// <summary>
    /// Resets the panel to no open category. Every category button is made interactable with its
    /// hover cleared, and every container is hidden. It leaves the buttons' active states alone,
    /// and the Show* methods then adjust those. Sandbox-only parts are guarded by a mode check or a
    /// null check, and hand mode returns at once.
    /// </summary>
    public void HideAllWeaponsTabs()
    {
        if (GameMode.IsHandMode()) {
            return;
        }
        
        // Fires the header animation on every category switch, including the first one from Init.
        m_categoryInfoAnim.SetTrigger("need_show");

        m_bMeleeweapons.interactable = true;
        m_bExplosives.interactable = true;
        m_bFireguns.interactable = true;
        m_bOther.interactable = true;

        m_bMeleeweapons.OnPointerExit(null);
        m_bExplosives.OnPointerExit(null);
        m_bFireguns.OnPointerExit(null);
        m_bOther.OnPointerExit(null);

        m_fireguns.SetActive(false);
        m_meleeweapons.SetActive(false);
        m_explosives.SetActive(false);
        m_other.SetActive(false);

        if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
        {
            m_bOtherMedieval.interactable = true;
            m_bFiregunsMedieval.interactable = true;

            m_bOtherMedieval.OnPointerExit(null);
            m_bFiregunsMedieval.OnPointerExit(null);

            m_otherMedieval.SetActive(false);
            m_firegunsMedieval.SetActive(false);
        }

        if(m_other2 != null) {
            m_other2.SetActive(false);
        }

        if(m_explosivesMedieval != null) {
            m_explosivesMedieval.SetActive(false); 
        }

        if(m_otherMedieval2 != null) {
            m_otherMedieval2.SetActive(false);
        }

        if (m_meleeMedieval != null)
        {
            m_meleeMedieval.SetActive(false);
        }
    }
    
    /// <summary>
    /// Each Show* follows the same order: sell the grid selection, hide all tabs, swap category
    /// buttons, show its container, set the header, play the sound, and refresh blinks. The swaps
    /// form a cycle. In modes 1 and 4 it runs explosives, fireguns, melee, other, other_2, then
    /// back to explosives. In modes 2, 3 and 6 the Medieval tabs are interleaved, ten steps in all.
    /// </summary>
    public void ShowFireguns()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();
        
        bool haveNotOpenedGun = false;
        // With the flag set to true, the else branch is the one taken.
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bFireguns.interactable = false;
        }
        else
        {
            // Hides this category's button and reveals the next one: firegunsMedieval in sandbox
            // modes, melee otherwise.
            m_bFireguns.gameObject.SetActive(false);
            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_bFiregunsMedieval.gameObject.SetActive(true);
            }
            else
            {
                m_bMeleeweapons.gameObject.SetActive(true);
            }
        }

        m_fireguns.SetActive(true);
        m_categoryName.text = Localization.GetText("fireguns", Language.NULL);
        
        UISounds.PlayGuiCategory();

        ShowFiregunsBlink(false);
    }

    /// <summary>
    /// Next button is meleeMedieval in sandbox modes and other otherwise. The header key is
    /// 'melee'.
    /// </summary>
    public void ShowMelee()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();

        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bMeleeweapons.interactable = false;
        }
        else
        {
            m_bMeleeweapons.gameObject.SetActive(false);
            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_bMeleeweaponsMedieval.gameObject.SetActive(true);
            }
            else
            {
                m_bOther.gameObject.SetActive(true);
            }
        }

        m_meleeweapons.SetActive(true);
        m_categoryName.text = Localization.GetText("melee", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowMeleeWeaponsBlink(false);
    }

    /// <summary>
    /// Sandbox-only step between melee and other. It shows the meleeweapons2 container but reuses
    /// the melee blink scan.
    /// </summary>
    public void ShowMeleeMedieval()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();

        m_bMeleeweaponsMedieval.gameObject.SetActive(false);
        m_bOther.gameObject.SetActive(true);
        
        m_meleeMedieval.SetActive(true);
        m_categoryName.text = Localization.GetText("melee", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowMeleeWeaponsBlink(false);
    }

    /// <summary>
    /// Returns at once in hand mode, before the grid is touched. The next button is
    /// explosivesMedieval in sandbox modes and fireguns otherwise.
    /// </summary>
    public void ShowExplosives()
    {
        if (GameMode.IsHandMode()) {
            return;
        }
        
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();

        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bExplosives.interactable = false;
        }
        else
        {
            m_bExplosives.gameObject.SetActive(false);
            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_bExplosivesMedieval.gameObject.SetActive(true);
            }
            else
            {
                m_bFireguns.gameObject.SetActive(true);
            }
        }

        m_explosives.SetActive(true);
        m_categoryName.text = Localization.GetText("explotions", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowExplosivesBlink(false);
    }

    /// <summary>
    /// Sandbox-only step from the second explosives tab on to fireguns.
    /// </summary>
    public void ShowExplosivesMedieval()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();
        
        m_bExplosivesMedieval.gameObject.SetActive(false);
        m_bFireguns.gameObject.SetActive(true);
        
        m_explosivesMedieval.SetActive(true);
        m_categoryName.text = Localization.GetText("explotions", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowExplosivesBlink(false);
    }

    /// <summary>
    /// Leads to other_2 in every mode, so m_bOther2 must have been found by Init.
    /// </summary>
    public void ShowOther()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();
        
        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bOther.interactable = false;
        }
        else
        {
            m_bOther.gameObject.SetActive(false);
            m_bOther2.gameObject.SetActive(true);
        }

        m_other.SetActive(true);
        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowOtherWeaponsBlink(false);
    }

    /// <summary>
    /// Shows other_2 and reveals the otherMedieval button in sandbox modes, or the explosives
    /// button otherwise, closing the shorter cycle.
    /// </summary>
    public void ShowOther2()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();
        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bOther.interactable = false;
        }
        else
        {
            m_bOther2.gameObject.SetActive(false);
            m_other2.SetActive(true);
            
            if (GameMode.GetGameMode() == 2 || GameMode.GetGameMode() == 3 || GameMode.GetGameMode() == 6)
            {
                m_bOtherMedieval.gameObject.SetActive(true);
            }
            else
            {
                m_bExplosives.gameObject.SetActive(true);
            }
        }

        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowOther2WeaponsBlink(false);
    }

    /// <summary>
    /// Sandbox step leading to the second otherMedieval tab.
    /// </summary>
    public void ShowOtherMedieval()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();

        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bOtherMedieval.interactable = false;
        }
        else
        {
            m_bOtherMedieval.gameObject.SetActive(false);
            m_bOtherMedieval2.gameObject.SetActive(true);
        }

        m_otherMedieval.SetActive(true);
        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowOtherMedievalBlink(false);
    }

    /// <summary>
    /// Last sandbox step, which reveals the explosives button again to close the ten-step cycle.
    /// </summary>
    public void ShowOtherMedieval2()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();
        
        m_bOtherMedieval2.gameObject.SetActive(false);
        m_bExplosives.gameObject.SetActive(true);
        
        m_otherMedieval2.SetActive(true);
        m_categoryName.text = Localization.GetText("miscellaneous", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowOtherMedievalBlink(false);
    }

    /// <summary>
    /// Sandbox step between fireguns and melee.
    /// </summary>
    public void ShowFiregunsMedieval()
    {
        p_grid.TrySellSelectedWeapon();

        HideAllWeaponsTabs();

        bool haveNotOpenedGun = false;
        haveNotOpenedGun = true;

        if (!haveNotOpenedGun)
        {
            m_bFiregunsMedieval.interactable = false;
        }
        else
        {
            m_bFiregunsMedieval.gameObject.SetActive(false);
            m_bMeleeweapons.gameObject.SetActive(true);
        }

        m_firegunsMedieval.SetActive(true);
        m_categoryName.text = Localization.GetText("fireguns", Language.NULL);

        UISounds.PlayGuiCategory();

        ShowFiregunsMedievalBlink(false);
    }

    /// <summary>
    /// Marks id opened (it must be between 0 and 76) and saves it as a story weapon unless the game
    /// is in sandbox or in mode 3. It then refreshes the buttons with upgrade locks, passing
    /// newWeaponBlink through as addBlink.
    /// </summary>
    public void OpenWeapon(int id, bool newWeaponBlink = true)
    {
        m_gunsOpened[id] = true;

        if (!GameMode.GetInSandbox() && GameMode.GetGameMode() != 3)
        {
            GameSave.OpenStoryWeapon(id);
        }

        UpdateOpenedWeapons(true, newWeaponBlink);
    }

    /// <summary>
    /// Maps a weapon id to its localized name. Unlisted ids such as 16 or 20 return an empty
    /// string. Several ids share a key: 8 and 63 both give 'teleport', 10 and 56 give 'saw', and 1
    /// and 58 give 'spring'. Ids 100 to 104 have names here but lie outside the 77-entry flag
    /// arrays.
    /// </summary>
    public static string GetWeaponNameById(int id)
    {
        string name = string.Empty;

        switch(id)
        {
            case 0:
                name = Localization.GetText("mine", Language.NULL);
                break;
            case 1:
                name = Localization.GetText("spring", Language.NULL);
                break;
            case 2:
                name = Localization.GetText("spring_l", Language.NULL);
                break;
            case 3:
                name = Localization.GetText("spring_r", Language.NULL);
                break;
            case 4:
                name = Localization.GetText("crossbow", Language.NULL);
                break;
            case 5:
                name = Localization.GetText("minigun", Language.NULL);
                break;
            case 6:
                name = Localization.GetText("gun", Language.NULL);
                break;
            case 7:
                name = Localization.GetText("gravity_gun", Language.NULL);
                break;
            case 8:
            case 63:
                name = Localization.GetText("teleport", Language.NULL);
                break;
            case 9:
                name = Localization.GetText("axe", Language.NULL);
                break;
            case 10:
                name = Localization.GetText("saw", Language.NULL);
                break;
            case 11:
                name = Localization.GetText("block", Language.NULL);
                break;
            case 12:
                name = Localization.GetText("hook", Language.NULL);
                break;
            case 13:
                name = Localization.GetText("lightning", Language.NULL);
                break;
            case 14:
                name = Localization.GetText("firegun", Language.NULL);
                break;
            case 15:
                name = Localization.GetText("rocket", Language.NULL);
                break;
            case 17:
                name = Localization.GetText("stake", Language.NULL);
                break;
            case 18:
                name = Localization.GetText("barrel", Language.NULL);
                break;
            case 19:
                name = Localization.GetText("shotgun", Language.NULL);
                break;
            case 21:
                name = Localization.GetText("water", Language.NULL);
                break;
            case 23:
                name = Localization.GetText("disco", Language.NULL);
                break;
            case 24:
                name = Localization.GetText("sawgun", Language.NULL);
                break;
            case 25:
                name = Localization.GetText("deathray", Language.NULL);
                break;
            case 26:
                name = Localization.GetText("spike", Language.NULL);
                break;
            case 27:
                name = Localization.GetText("blackhole", Language.NULL);
                break;
            case 28:
                name = Localization.GetText("laser", Language.NULL);
                break;
            case 29:
                name = Localization.GetText("zero_gravity", Language.NULL);
                break;
            case 30:
                name = Localization.GetText("granatomet", Language.NULL);
                break;
            case 31:
                name = Localization.GetText("acid", Language.NULL);
                break;
            case 32:
                name = Localization.GetText("monstro", Language.NULL);
                break;
            case 33:
                name = Localization.GetText("icegun", Language.NULL);
                break;
            case 34:
                name = Localization.GetText("mini_laser", Language.NULL);
                break;
            case 39:
                name = Localization.GetText("guillotine", Language.NULL);
                break;
            case 40:
                name = Localization.GetText("m_gravity", Language.NULL);
                break;
            case 42:
                name = Localization.GetText("wheel", Language.NULL);
                break;
            case 43:
                name = Localization.GetText("m_axe", Language.NULL);
                break;
            case 44:
                name = Localization.GetText("m_scale_small", Language.NULL);
                break;
            case 45:
                name = Localization.GetText("m_scale_big", Language.NULL);
                break;
            case 46:
                name = Localization.GetText("m_arbalet", Language.NULL);
                break;
            case 48:
                name = Localization.GetText("m_spear", Language.NULL);
                break;
            case 50:
                name = Localization.GetText("m_goblin", Language.NULL);
                break;
            case 51:
                name = Localization.GetText("m_saw_tile", Language.NULL);
                break;
            case 53:
                name = Localization.GetText("m_hand", Language.NULL);
                break;
            case 54:
                name = Localization.GetText("m_dragon_fire", Language.NULL);
                break;
            case 55:
                name = Localization.GetText("m_dragon_frost", Language.NULL);
                break;
            case 56:
                name = Localization.GetText("saw", Language.NULL);
                break;
            case 57:
                name = Localization.GetText("m_block", Language.NULL);
                break;
            case 58:
                name = Localization.GetText("spring", Language.NULL);
                break;
            case 59:
                name = Localization.GetText("spring_l", Language.NULL);
                break;
            case 60:
                name = Localization.GetText("spring_r", Language.NULL);
                break;
            case 61:
                name = Localization.GetText("m_hook_static", Language.NULL);
                break;
            case 62:
                name = Localization.GetText("m_mine", Language.NULL);
                break;
            case 64:
                name = Localization.GetText("m_spider_web", Language.NULL);
                break;
            case 65:
                name = Localization.GetText("m_hay", Language.NULL);
                break;
            case 66:
                name = Localization.GetText("m_fish", Language.NULL);
                break;
            case 67:
                name = Localization.GetText("m_minigan", Language.NULL);
                break;
            case 68:
                name = Localization.GetText("m_sheep", Language.NULL);
                break;
            case 69:
                name = Localization.GetText("m_tesla", Language.NULL);
                break;
            case 70:
                name = Localization.GetText("m_center_spear", Language.NULL);
                break;

            case 100:
                name = Localization.GetText("fan", Language.NULL);
                break;
            case 101:
                name = Localization.GetText("baloon", Language.NULL);
                break;
            case 102:
                name = Localization.GetText("formation", Language.NULL);
                break;
            case 103:
                name = Localization.GetText("water_level", Language.NULL);
                break;
            case 104:
                name = Localization.GetText("empty_hand", Language.NULL);
                break;
        }

        return name;
    }

    /// <summary>
    /// Hiding the start button also hides the clear button, and that closes the clear-zones panel
    /// through HideClearZones.
    /// </summary>
    public void HideStartGame()
    {
        m_startGameAnim.SetBool("hiden", true);
        HideClearButton();       
    }

    /// <summary>
    /// Shows the start and clear buttons again without reopening the clear-zones panel.
    /// </summary>
    public void ShowStartGame()
    {
        m_startGameAnim.SetBool("hiden", false);
        ShowClearButton();        
    }

    public void HideClearButton()
    {
        HideClearZones();
        m_clearAnim.SetBool("hiden", true);
    }

    public void ShowClearButton()
    {
        m_clearAnim.SetBool("hiden", false);
    }

    /// <summary>
    /// Plays the 'no_money' trigger on the WeaponInfo object's animator.
    /// </summary>
    public void NoMoneyBlink()
    {
        m_weaponInfo.GetComponent<Animator>().SetTrigger("no_money");
    }

    /// <summary>
    /// Throws for an id outside 0 to 76, since it indexes the flag array directly.
    /// </summary>
    public bool IsWeaponOpened(int id)
    {
        return m_gunsOpened[id];
    }
    
    /// <summary>
    /// Outside hand mode, clears the blink flag for id and reruns the four main scans in check-only
    /// mode. No child animator is written, so a 'new' bool that was already set stays set.
    /// </summary>
    public void DontBlinkAsNewAnymore(int id)
    {
        if (GameMode.IsHandMode()) {
            return;
        }
        
        m_gunsNeedToBlink[id] = false;
        ShowExplosivesBlink(true);
        ShowFiregunsBlink(true);
        ShowMeleeWeaponsBlink(true);
        ShowOtherWeaponsBlink(true);
    }

    /// <summary>
    /// Resolves missing containers from paths directly under this object, with no mode prefix,
    /// unlike SetCountWeapon. Only type 12 (b_hook under melee) and type 32 (b_monstro under other)
    /// are handled. Other types change nothing.
    /// </summary>
    public void EnableButton(int _type, bool _val)
    {
        if (m_meleeweapons == null)
        {
            m_meleeweapons = transform.Find("meleeweapons").gameObject;
        }
        if (m_other == null)
        {
            m_other = transform.Find("other").gameObject;
        }

        switch(_type)
        {
            case 12:
                m_meleeweapons.transform.Find("b_hook").gameObject.GetComponent<Button>().interactable = _val;
                m_meleeweapons.transform.Find("b_hook").gameObject.GetComponent<Button>().OnPointerExit(null);
                break;
            case 32:
                m_other.transform.Find("b_monstro").gameObject.GetComponent<Button>().interactable = _val;
                m_other.transform.Find("b_monstro").gameObject.GetComponent<Button>().OnPointerExit(null);
                break;
        }
    }

    /// <summary>
    /// Writes a weapon's count label. Negative counts are ignored. Missing containers are resolved
    /// under 'lab', or under 'medieval' in mode 4, yet in mode 4 no label is written. The teleport
    /// label shows half the count with integer division, so 5 gives '2' and 1 gives '0'.
    /// </summary>
    public void SetCountWeapon(int _type, int _count)
    {
        if (_count < 0) return;

        string millitaryName = "lab";
        if(GameMode.GetGameMode() == 4)
        {
            millitaryName = "medieval";
        }

        if (m_meleeweapons == null)
        {
            m_meleeweapons = transform.Find(millitaryName + "/meleeweapons").gameObject;
        }
        if (m_other == null)
        {
            m_other = transform.Find(millitaryName + "/other").gameObject;
        }
        if (GameMode.GetGameMode()!=4)
        {
            switch (_type)
			{
				case 12:
					m_meleeweapons.transform.Find("b_hook").Find("count").Find("text").GetComponent<Text>().text = _count.ToString();
					break;
				case 11:
					m_other.transform.Find("b_block").Find("count").Find("text").GetComponent<Text>().text = _count.ToString();
					break;
				case 8:
					m_other.transform.Find("b_teleport").Find("count").Find("text").GetComponent<Text>().text = (_count / 2).ToString();
					break;
				case 23:
                    // Hand mode keeps the disco button on the weapons1 page instead of in other_2.
                    if (GameMode.IsHandMode()) {
					    transform.Find("hand/weapons1/b_discoBall/count/text").GetComponent<Text>().text = _count.ToString();
                    } else {
                        m_other2.transform.Find("b_discoBall/count/text").GetComponent<Text>().text = _count.ToString();
                    }
					break;
                case 32:
                    m_other.transform.Find("b_monstro/count/text").GetComponent<Text>().text = _count.ToString();
                    break;
            }
        }
    }

    /// <summary>
    /// Toggles the 'showing' bool on the count animator for the same types as SetCountWeapon, and
    /// returns for any other type. It writes only when the value differs. Unlike SetCountWeapon, it
    /// does not resolve missing containers, so they must already be cached.
    /// </summary>
    public void ShowCounter(int _type, bool _val)
    {
        Animator anim = null;
        switch (_type)
        {
            case 12:
                anim = m_meleeweapons.transform.Find("b_hook").Find("count").GetComponent<Animator>();
                break;
            case 11:
                anim = m_other.transform.Find("b_block/count").GetComponent<Animator>();
                break;
            case 8:
                anim = m_other.transform.Find("b_teleport/count").GetComponent<Animator>();
                break;
            case 23:
                if (GameMode.IsHandMode()) {
                    anim = transform.Find("hand/weapons1/b_discoBall/count").GetComponent<Animator>();
                } else {
                    anim = m_other2.transform.Find("b_discoBall/count").GetComponent<Animator>();
                }
                break;
            case 32:
                anim = m_other.transform.Find("b_monstro").Find("count").GetComponent<Animator>();
                break;
        }

        if (anim == null) return;

        if (anim.GetBool("showing") != _val)
        {
            anim.SetBool("showing", _val);
        }
    }

    /// <summary>
    /// Returns the live array rather than a copy. A caller's writes change the opened flags at
    /// once, without refreshing any button.
    /// </summary>
    public bool[] GetOpenedWeapons()
    {
        return m_gunsOpened;
    }

    /// <summary>
    /// Hides the walls and ceiling clear buttons. Init calls it only in mode 3, after UpdateText.
    /// </summary>
    void PrepareDesertMode()
    {		
        m_clearZonesPanel.transform.Find("Clear_walls").gameObject.SetActive(false);
        m_clearZonesPanel.transform.Find("Clear_ceiling").gameObject.SetActive(false);
    }

    void OnEnable()
    {
    }
    
    void OnDisable()
    {
    }

    /// <summary>
    /// Finds the Canvas GUIManager by name on each call, then refreshes either the dungeon upgrade
    /// locks or the regular ones, depending on dungeon mode.
    /// </summary>
    private void UpdateButtonsLock()
    {
        if (GameMode.IsDungeonMode())
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().GetDungeonUpgradesGUI().UpdateDungeonButtonsLocks();
        }
        else
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().GetUpgradesGUI().UpdateButtonsLocks();
        }
    }

    /// <summary>
    /// Lists the category containers that exist for the current mode, skipping null ones. The order
    /// is explosives, fireguns and melee, each followed by its sandbox variant, then other,
    /// other_2, otherMedieval and otherMedieval2.
    /// </summary>
    public List<GameObject> GetButtonsHolders(){
        List<GameObject> result = new List<GameObject>();
        if(m_explosives != null) {
            result.Add(m_explosives);
        }
        if(m_explosivesMedieval != null) {
            result.Add(m_explosivesMedieval);
        }
        if(m_fireguns != null) {
            result.Add(m_fireguns);
        }
        if(m_firegunsMedieval != null) {
            result.Add(m_firegunsMedieval);
        }
        if(m_meleeweapons != null) {
            result.Add(m_meleeweapons);
        }
        if(m_meleeMedieval != null) {
            result.Add(m_meleeMedieval);
        }
        if(m_other != null) {
            result.Add(m_other);
        }
        if(m_other2 != null) {
            result.Add(m_other2);
        }
        if(m_otherMedieval != null) {
            result.Add(m_otherMedieval);
        }
        if(m_otherMedieval2 != null) {
            result.Add(m_otherMedieval2);
        }
        return result;
    }

    /// <summary>
    /// Acts on the StartGameButton of whichever start button Init chose.
    /// </summary>
    public void SetStartGameButtonFXVisibility(bool flag){
        m_startGameAnim.GetComponent<StartGameButton>().SetFXVisibility(flag);
    }

    /// <summary>
    /// Ignored while the delay counter is 0 or more, which holds for the first Update calls after a
    /// hide. Otherwise it reparents the marker to t and places it 125 units above t's local origin.
    /// </summary>
    public void ShowWeaponButtonSelection(Transform t) {
        if (m_weaponSelectionDelay < 0) {
            m_weaponSelection.transform.parent = t;
            m_weaponSelection.transform.localPosition = new Vector3(0,125,0);
            m_weaponSelection.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the delay to 2 and returns the marker to this object. Update then lowers it 2, 1, 0,
    /// -1, so a show request succeeds only after the third Update following the hide.
    /// </summary>
    public void HideWeaponButtonSelection() {
        m_weaponSelectionDelay = 2; 
        m_weaponSelection.transform.parent = transform;
        m_weaponSelection.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clamps at -1 so the counter does not keep falling toward int.MinValue once the delay has
    /// expired.
    /// </summary>
    private void Update() {
        m_weaponSelectionDelay--;

        if (m_weaponSelectionDelay < 0) {
            m_weaponSelectionDelay = -1;
        }
    }

    /// <summary>
    /// Opens the first hand page, the same as ShowOtherHand(true).
    /// </summary>
    public void ShowHandWeapons() {
        ShowOtherHand(true);
    }

    /// <summary>
    /// Swaps the two hand pages. With true, weapons1 and the b_other2 button are shown and weapons2
    /// and b_other are hidden; with false it is the reverse. Each call also plays the category
    /// sound.
    /// </summary>
    public void ShowOtherHand(bool flag) {
        m_otherBHandMobile.SetActive(!flag);
        m_otherB2HandMobile.SetActive(flag);

        m_otherHandMobile.SetActive(flag);
        m_other2HandMobile.SetActive(!flag);

        UISounds.PlayGuiCategory();
    }
}
