/*
 * Drives one weapon button in the build menu for m_weaponId. In GameMode.M_NONE, Start and every
 * Update keep the button non-interactable until a dummy is destroyed: the lab dummy if the
 * placement grid counts the id as a lab weapon, otherwise the dungeon dummy. Update returns early
 * while that gate holds. Once past it, Update runs Init once to cache the cost, name, icon, info
 * panel and building GUI. It then swaps the disabled sprite for a few ids whose weapon is opened.
 * ShowInfo fills the shared info panel, clears the new-weapon blink and can advance the armory
 * tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponButton : MonoBehaviour
{

    /// <summary>
    /// Limits the interactable = false write to once per component instead of every locked frame.
    /// </summary>
    private bool m_interactableSet = false;

    public int m_weaponId;

    public Sprite m_blockDisabledImage;
    public Sprite m_discoDisabledImage;
    public Sprite m_teleportDisabledImage;
    public Sprite m_hookDisabledImage;
    public Sprite m_monstroDisabledImage;
    public Sprite m_dragonFireDisabledImage;
    public Sprite m_dragonFrostDisabledImage;

    private Animator m_newAnim;

    //To avoid forward dependencies
    //Will init text in first Update
    private bool m_inited = false;
    private string m_cost;
    private string m_name;
    private Image m_icon;
    private Button m_button;


    BuildingGUI b;

    WeaponInfo m_weaponInfo;

    // Use this for initialization
    void Start()
    {

		if (Game.instance == null) {
			return;
		}

        if (GameMode.GetGameMode() == GameMode.M_NONE)
        {
            // Lab weapons wait on the lab dummy, and every other id waits on the dungeon dummy.
            if (Game.instance.placementGrid.IsWeapoinIdLab(m_weaponId))
            {
                if (!GameSave.labDummyDestroyed)
                {
                    GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                if (!GameSave.dungeonDummyDestroyed)
                {
                    GetComponent<Button>().interactable = false;
                }
            }
        }

        
    }

    /// <summary>
    /// Runs at most once through m_inited, called from Update or from ShowInfo when m_button is
    /// still null. It needs objects named PlacementGrid, Canvas and WeaponInfo, and a child named
    /// avaible.
    /// </summary>
    private void Init()
    {
        m_inited = true;

        PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();
        b = GameObject.Find("Canvas").GetComponent<GUIManager>().GetBuildingGUI();
        m_button = GetComponent<Button>();

        // The cost is formatted once here, and UpdateText refreshes only the name.
        m_cost = "$" + placementGrid.GetCost(m_weaponId);
        m_name = BuildingGUI.GetWeaponNameById(m_weaponId);
        m_icon = transform.GetComponent<Image>();
        m_weaponInfo = GameObject.Find("WeaponInfo").GetComponent<WeaponInfo>();

        m_newAnim = transform.Find("avaible").GetComponent<Animator>();

        // Subscribed here and removed in OnDestroy so the name follows language changes. Removing
        // a handler that was never added, when Init never ran, is a no-op for a C# event.
        Localization.Instance.OnChangeLang += UpdateText;

        UpdateText();

        // Clicks go to the building GUI, which receives this button's transform.
        m_button.onClick.AddListener(ShowSelection);
    }

    void ShowSelection()
    {
        b.ShowWeaponButtonSelection(transform);
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    /// <summary>
    /// Only the name depends on the language here. ShowInfo reads m_name, so the next panel shown
    /// uses the new language.
    /// </summary>
    void UpdateText()
    {
        m_name = BuildingGUI.GetWeaponNameById(m_weaponId);
    }

    // Update is called once per frame
    void Update()
    {

        // While the dummy gate holds, Update returns before Init, so the cached fields stay null
        // and the sprite swaps below do not run.
        if (GameMode.GetGameMode() == GameMode.M_NONE)
        {
            if (GameMode.GetGameMode() == GameMode.M_DESERT && DestroyerMode.IsWeaponClosed(m_weaponId))
            {
                return;
            }

            if (Game.instance.placementGrid.IsWeapoinIdLab(m_weaponId))
            {
                if (!GameSave.labDummyDestroyed)
                {
                    if (!m_interactableSet)
                    {
                        m_interactableSet = true;
                        GetComponent<Button>().interactable = false;
                    }
                    return;
                }
            }
            else
            {
                if (!GameSave.dungeonDummyDestroyed)
                {
                    if (!m_interactableSet)
                    {
                        m_interactableSet = true;
                        GetComponent<Button>().interactable = false;
                    }
                    return;
                }
            }

            
        }

        // Outside M_NONE this runs on the first frame. In M_NONE it runs only after the matching
        // dummy is destroyed.
        if (!m_inited)
        {
            Init();
        }

        // For each listed id, an opened weapon whose button is disabled gets its own disabled
        // sprite. Ids 11 and 57 share one image, and ids 8 and 63 share another.
        if (m_weaponId == 11 || m_weaponId == 57)
        {
            Transform parent = m_button.transform.parent;

            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                // This comparison skips the rebuild once the block sprite is already in place.
                if (m_button.spriteState.disabledSprite != m_blockDisabledImage)
                {
                    // SpriteState is a struct, so a new one is filled, keeping the current
                    // highlighted and pressed sprites, and then assigned back whole.
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_blockDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 23)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_discoDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_discoDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 8 || m_weaponId == 63)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_teleportDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_teleportDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 12)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_hookDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_hookDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 32)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_monstroDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_monstroDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 54)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_monstroDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_dragonFireDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

        if (m_weaponId == 55)
        {
            if (b.IsWeaponOpened(m_weaponId) && !m_button.interactable)
            {
                if (m_button.spriteState.disabledSprite != m_monstroDisabledImage)
                {
                    SpriteState spriteList = new SpriteState();
                    spriteList.disabledSprite = m_dragonFrostDisabledImage;
                    spriteList.highlightedSprite = m_button.spriteState.highlightedSprite;
                    spriteList.pressedSprite = m_button.spriteState.pressedSprite;

                    m_button.spriteState = spriteList;
                }
            }
        }

    }

    public void ShowInfo()
    {
        // ShowInfo can arrive before Update has run Init, for example while the dummy gate holds,
        // so it initializes here.
        if (m_button == null)
        {
            Init();
        }

        if (m_button.interactable)
        {
            // The panel x is the button's local x plus its parent's local x, an offset in the
            // grandparent's space. WeaponInfo.Show then adds 62.5 to it.
            float lx = transform.localPosition.x + transform.parent.localPosition.x;
            m_weaponInfo.Show(m_icon.sprite, m_name, m_cost, lx);

            // Viewing an interactable weapon stops its new-item blink, both on this animator and
            // in the building GUI.
            m_newAnim.SetBool("new", false);
            b.DontBlinkAsNewAnymore(m_weaponId);
        }

        // This runs whether or not the button is interactable. In hand mode at armory tutorial
        // step 10, viewing any weapon moves to step 11, sets tutorial stage -1 and opens Steam
        // achievement 4 if it is not already open.
        if (GameMode.IsHandMode() && GameSave.GetArmoryTutorialProgress() == 10)
        {
            //NEXT STAGE

            GameSave.SetArmoryTutorialProgress(11);
            GameObject.Find("Canvas").GetComponent<GUIManager>().SetArmoryTutorialStage(-1);

            if (!GameSave.IsSteamAchievementOpened(4))
            {
                GameSave.OpenSteamAchievement(4, 0, 0, true, true);
            }
        }
    }
}
