/*
 * Drives the customization menu, which has a helmets tab and a skins tab whose buttons are child
 * objects named by their numeric index. Start caches the UI hierarchy, builds two shared overlay
 * images (a selection frame and a hover pointer), fills the helmet icons from HelmetManager and
 * darkens locked skins. Pointer or gamepad input goes through SelectItem, which records
 * m_selectedItem, and the click methods then mark it as the chosen helmet or skin. SelectHelmet
 * applies both choices to HelmetManager and SkinManager and closes the menu. Show and Hide switch
 * the MyInputManager menu and toggle placement-grid selection, while the mouse-area handlers show
 * a ragdoll outline in build state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkinMenu : MonoBehaviour
{
    /// <summary>
    /// The one sprite used by both overlays made in CreateItemSprite.
    /// </summary>
    [SerializeField]
    private Sprite m_skinSelectedSpritePref;
    [SerializeField]
    private Sprite m_skinCLoseSprite;

    /// <summary>
    /// The selection frame and the hover pointer are single objects reparented onto whichever
    /// button they mark, so at most one of each is visible.
    /// </summary>
    private GameObject m_skinSelectedObjectSprite;
    private GameObject m_skinPointerObjectSprite;
    /// <summary>
    /// Button objects whose names parse to helmet indices or SkinEnum values.
    /// </summary>
    private GameObject m_selectedSkin;
    private GameObject m_selectedHelmet;

    private GameObject m_menu;
    private GameObject m_helmets;
    private GameObject m_skins;
    private GameObject m_helmetSelectedSprite;
    private GameObject m_skinsSelectedSprite;
    /// <summary>
    /// The last hovered or navigated button; ClickHelmet, ClickSkin and SelectNextItem act on it,
    /// not on their event arguments.
    /// </summary>
    private GameObject m_selectedItem;

    private Text m_helmetText;
    private Text m_skinText;

    private GameObject m_button;

    /// <summary>
    /// Helmet buttons in child order; SelectNextItem indexes this list with a number parsed from a
    /// button name, so names must match list positions.
    /// </summary>
    private List<GameObject> m_helmetsArray = new List<GameObject>();

    private Color m_deselectedColor = new Color ( 27f/255f, 104f/255f, 94f/255f );
    private Color m_selectedColor = new Color (0f, 1f, 200f/255f);

    private static SkinMenu m_instance = null;

    private Text m_hintText;

    private SkinMenuControllerInput m_skinMenuControllerInput;

    /// <summary>
    /// Set while the mouse is over the area and read each frame by UpdateOutline.
    /// </summary>
    private bool m_needUpdateOutline;

    #region MonoBehaviour
    void Start()
    {
        // Overwritten unconditionally, so the most recently started menu becomes the instance.
        m_instance = this;

        m_menu = transform.Find ("menu").gameObject;
        m_helmets = m_menu.transform.Find ("holder").Find ("helmets").gameObject;
        m_skins = m_menu.transform.Find ("holder").Find ("skins").gameObject;
        m_helmetSelectedSprite = m_menu.transform.Find ("categories").Find ("helmets").Find ("selection").gameObject;
        m_skinsSelectedSprite = m_menu.transform.Find ("categories").Find ("skins").Find ("selection").gameObject;
        m_helmetText = m_menu.transform.Find ("categories").Find ("helmets").Find ("text").GetComponent<Text> ();
        m_skinText = m_menu.transform.Find ("categories").Find ("skins").Find ("text").GetComponent<Text> ();
        m_hintText = m_menu.transform.Find ("hint").GetComponent<Text> ();
        m_skinMenuControllerInput = m_menu.GetComponent<SkinMenuControllerInput> ();

        // Created before FillHelmets, because SetSelectedHelmet reparents
        // m_skinSelectedObjectSprite.
        m_skinSelectedObjectSprite = CreateItemSprite ("selected");
        m_skinPointerObjectSprite = CreateItemSprite ("pointer");

        FillHelmets ();
        // ClosingSkins reads SkinManager.instance, which must already be set at this point.
        ClosingSkins ();

        // Relabels the categories whenever the language changes; OnDestroy removes this handler.
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText ();
    }

    void Update()
    {
        UpdateOutline();
    }

    #endregion
    /// <summary>
    /// Builds an inactive overlay under the menu; raycastTarget is off so the overlay does not take
    /// pointer events from the button beneath it.
    /// </summary>
    private GameObject CreateItemSprite ( string _name )
    {
        GameObject obj = new GameObject ( _name );
        Image img = obj.AddComponent<Image> ();
        img.sprite = m_skinSelectedSpritePref;
        img.raycastTarget = false;
        obj.transform.SetParent ( m_menu.transform, false );
        obj.SetActive ( false );
        return obj;
    }

    /// <summary>
    /// Stops at whichever is smaller, the child count or HelmetsCount; extra children get no icon
    /// and are not added to m_helmetsArray.
    /// </summary>
    private void FillHelmets()
    {
        Transform panel = transform.Find ("menu").Find ("holder").Find ("helmets");
        for (int i = 0; i < panel.childCount; i++) 
        {
            if (i >= HelmetManager.instance.HelmetsCount)
            {
                break;
            }
            Transform child = panel.GetChild(i);
            GameObject imgTemp = new GameObject ();
            imgTemp.name = "image";
            Image img = imgTemp.AddComponent<Image> ();
            img.sprite = HelmetManager.instance.GetHelmetImg (i);
            // Position and scale are set after parenting, so they are relative to the button:
            // centred and at 70% size.
            imgTemp.transform.SetParent (child);
            img.SetNativeSize ();
            img.raycastTarget = false;
            imgTemp.transform.localScale = new Vector3 (0.7f, 0.7f, 1f);
            imgTemp.transform.localPosition = Vector3.zero;
            child.GetComponent<SkinHelmButton> ().m_tipTextId = HelmetManager.GetTextHintID ( i );


            // Locked helmets are tinted black; Show turns them white once they are unlocked.
            if ( !HelmetManager.instance.IsHelmetOpen ( i ))
            {
                img.color = Color.black;
            }

            // The current helmet's button gets the selection frame, which also makes
            // m_selectedHelmet non-null for ShowHelmets.
            if ( i == HelmetManager.instance.currentHelmet )
            {
                SetSelectedHelmet( child.gameObject );
            }

            m_helmetsArray.Add ( child.gameObject );
        }
    }
    /// <summary>
    /// Hover selection works only in keyboard input mode; gamepad navigation goes through
    /// SelectNextItem.
    /// </summary>
    public void PointerEnter(BaseEventData _event)
    {

        if (MyInputManager.instance.currentInput != InputType.KEYBOARD)
        {
            return;
        }

        PointerEventData _eventData = (PointerEventData)_event;
        SelectItem(_eventData.pointerEnter);
    }

    /// <summary>
    /// Hides the pointer and clears the hint; SetSelectedHelmet and SetSelectedSkin also call it.
    /// </summary>
    public void PointerExit(BaseEventData _event)
    {
        DeselectItem();
    }

    /// <summary>
    /// Records the item even when it is locked, so ClickSkin can still show a locked-skin hint for
    /// it.
    /// </summary>
    public void SelectItem(GameObject _obj)
    {
        m_selectedItem = _obj;
        // Helmet hints show for locked and unlocked helmets alike; a locked one gets the pointer
        // only under gamepad input, as a navigation cursor.
        if (_obj.transform.parent.name == "helmets")
        {
            ShowHelmHint(_obj.GetComponent<SkinHelmButton>().m_tipTextId);
            if (!HelmetManager.instance.IsHelmetOpen(int.Parse(_obj.name)))
            {
                if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
                {
                    ShowPointerSprite(_obj);
                }
                return;
            }
        }

        if (_obj.transform.parent.name == "skins" && !SkinManager.instance.IsSkinOpen((SkinEnum)int.Parse(_obj.name)))
        {
            if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
            {
                ShowPointerSprite(_obj);
            }
            return;
        }


        // An item that is already chosen gets no pointer, because the selection frame already
        // marks it.
        if ( m_selectedSkin == _obj || m_selectedHelmet == _obj )
        {
            return;
        }

        ShowPointerSprite ( _obj );


    }

    /// <summary>
    /// Arms the outline only in build state when the grid is not ignoring selection and no object
    /// is being placed.
    /// </summary>
    public void MouseEnterArea()
    {
        if(Game.state == "build" && !Game.instance.placementGrid.ignoreSelection 
            && !Game.instance.placementGrid.IsCurrObjectExist())
        {
            m_needUpdateOutline = true;
        }
    }

    public void MouseExitArea()
    {
        // Hides the outline only if nothing is under the mouse and the build conditions hold, but
        // the flag is always cleared.
        if(Game.instance.placementGrid.elementUnderMouse == null && Game.state == "build" && !Game.instance.placementGrid.ignoreSelection
                    && !Game.instance.placementGrid.IsCurrObjectExist() && Outline.instance != null)
        {
            Outline.instance.HideRagdollOutline();
        } 
        m_needUpdateOutline = false;
    }

    /// <summary>
    /// Clicks over a grid element are ignored; in build state the outline is cleared first so
    /// UpdateOutline stops showing it, then the menu opens.
    /// </summary>
    public void Click()
    {
        if (Game.instance.placementGrid.elementUnderMouse != null)
        {
            return;
        }

        if ( Game.state == "build" && !Game.instance.placementGrid.ignoreSelection 
            && !Game.instance.placementGrid.IsCurrObjectExist())
        {
            MouseExitArea();
            instance.Show();
        }
    }

    public void HideOutline()
    {
        if (Outline.instance != null)
        {
            Outline.instance.HideRagdollOutline();
        }
    }

    /// <summary>
    /// Runs every frame and stays out of the way while a grid element is under the mouse or an
    /// object is being placed.
    /// </summary>
    private void UpdateOutline()
    {
        if (Game.instance.placementGrid.elementUnderMouse != null)
        {
            return;
        }

        if(Game.instance.placementGrid.IsCurrObjectExist())
        {
            return;
        }

        if(m_needUpdateOutline && Outline.instance != null)
        {
            Outline.instance.ShowRagdollOutline();  
        }   
    }

    /// <summary>
    /// Uses the same offsets as the selection frame: y of -9 on the helmets tab and -85 on the
    /// skins tab.
    /// </summary>
    private void ShowPointerSprite ( GameObject _obj )
    {
        m_skinPointerObjectSprite.SetActive ( true );
        m_skinPointerObjectSprite.transform.SetParent ( _obj.transform );
        if (m_helmets.activeSelf) 
        {
            m_skinPointerObjectSprite.transform.localPosition = new Vector3 (0f, -9f, 0f);
        }
        if (m_skins.activeSelf) 
        {
            m_skinPointerObjectSprite.transform.localPosition = new Vector3 (0f, -85f, 0f);
        }
        m_skinPointerObjectSprite.transform.localScale = new Vector3 ( 1.05f, 1.1f, 1f );
    }

    public void DeselectItem()
    {
        m_skinPointerObjectSprite.SetActive ( false );
        m_hintText.text = string.Empty;
    }

    /// <summary>
    /// The event argument is unused; locked helmets and already-chosen items are ignored.
    /// </summary>
    public void ClickHelmet(BaseEventData _event)
    {
        // Logs whether the item's helmet is unlocked.
        print (HelmetManager.instance.IsHelmetOpen (int.Parse (m_selectedItem.name)));
        if (!HelmetManager.instance.IsHelmetOpen (int.Parse (m_selectedItem.name))) 
        {
            return;
        }

        if ( m_selectedSkin == m_selectedItem || m_selectedHelmet == m_selectedItem )
        {
            return;
        }
        UISounds.PlayGuiButton ();
        SetSelectedHelmet ( m_selectedItem );
    }

    /// <summary>
    /// For a locked skin, shows the localized hint under "skin" plus the button name (button "3"
    /// gives key "skin3"), except for button "0", then returns.
    /// </summary>
    public void ClickSkin (BaseEventData _event)
    {
        if (!SkinManager.instance.IsSkinOpen ((SkinEnum)int.Parse (m_selectedItem.name))) 
        {
            if (m_selectedItem.name != "0") 
            {
                m_hintText.text = Localization.GetText ("skin" + m_selectedItem.name);
            }
            return;
        }
        m_hintText.text = string.Empty;
        if ( m_selectedHelmet == m_selectedItem )
        {
            return;
        }
        UISounds.PlayGuiButton ();
        SetSelectedSkin ( m_selectedItem );
    }

    /// <summary>
    /// Routes a controller confirm to the handler of the active tab.
    /// </summary>
    public void ClickItem()
    {
        if (m_helmets.activeSelf) 
        {
            ClickHelmet (null);
        } 
        else 
        {
            ClickSkin (null);
        }
    }

    /// <summary>
    /// Commits both choices, helmet and skin, then closes the menu; SkinManager.SetSkin also saves
    /// the skin.
    /// </summary>
    public void SelectHelmet()
    {
        if ( m_selectedHelmet != null )
        {
            HelmetManager.instance.SetHelmet ( int.Parse ( m_selectedHelmet.name ) );
        }
        if ( m_selectedSkin != null )
        {
            SkinManager.instance.SetSkin (  (SkinEnum)int.Parse ( m_selectedSkin.name ) );
        }

        Hide ();
    }

    /// <summary>
    /// Always hides the menu; without a PlacementGrid in the scene the remaining steps (sound,
    /// input menu, button state) are skipped.
    /// </summary>
    public void Hide()
    {
        m_menu.SetActive ( false );

        if (GameObject.Find("PlacementGrid") == null)
        {
            return;
        }

        GameObject.Find ( "PlacementGrid" ).GetComponent<PlacementGrid> ().StopIgnoreSelection ();
        UISounds.PlayGuiButton ();
        MyInputManager.instance.ChangeMenu ( MenuType.INGAME );
        m_skinMenuControllerInput.Hide();

        if ( SkinMenuButton.instance != null )
        {
            SkinMenuButton.instance.IgnoreClick ( false );
        }

        if (GUIManager.instance != null)
        {
            GUIManager.instance.GetBuildingGUI().SetStartGameButtonFXVisibility(true);
        }
    }

    /// <summary>
    /// Refuses to open while an object is being placed.
    /// </summary>
    public void Show()
    {
        if (Game.instance.placementGrid.IsCurrObjectExist())
        {
            return;
        }
        if (GUIManager.instance != null)
        {
            GUIManager.instance.GetBuildingGUI().SetStartGameButtonFXVisibility(false);
        }

        ControllerMouse.instance.IconShow(false);

        MyInputManager.instance.ChangeMenu ( MenuType.SKIN );
        m_hintText.text = string.Empty;
        m_menu.SetActive ( true );
        UISounds.PlayGuiButton ();
        // Whitens helmets unlocked since FillHelmets tinted them; locked ones are left as they
        // are.
        for (int i = 0; i < m_helmets.transform.childCount; i++) 
        {
            if ( m_helmets.transform.GetChild ( i ).Find ( "image" ) != null ) 
            {
                Image img = m_helmets.transform.GetChild ( i ).Find ( "image" ).GetComponent<Image> ();
                if (HelmetManager.instance.IsHelmetOpen ( i ) ) 
                {
                    img.color = Color.white;
                }
            }
        }

        // Whitens unlocked skins; nothing here tints skins black again.
        for (int i = 0; i < m_skins.transform.childCount; i++) 
        {
            Transform child = m_skins.transform.GetChild ( i );
            if (SkinManager.instance.IsSkinOpen ( (SkinEnum)int.Parse ( child.name ) )) 
            {
                Image[] images = child.transform.GetChild(0).GetComponentsInChildren<Image> ();
                for (int j = 0; j < images.Length; j++) 
                {
                    images [j].color = Color.white;
                }
            }
        }
        GameObject.Find ( "PlacementGrid" ).GetComponent<PlacementGrid> ().IgnoreSelection ();
        // Every opening starts on the helmets tab; the next two calls reset the category
        // highlights so only helmets is lit.
        ShowHelmets ();
        PointerExitCategories ( null );
        PointerEnterCategories ( "helmets" );
        m_skinMenuControllerInput.Show();

        if ( SkinMenuButton.instance != null )
        {
            SkinMenuButton.instance.IgnoreClick ( true );
        }
    }

    /// <summary>
    /// Sets m_selectedItem to the current helmet so ClickItem and SelectNextItem start from it;
    /// relies on m_selectedHelmet having been set in FillHelmets.
    /// </summary>
    public void ShowHelmets ()
    {
        m_hintText.text = string.Empty;
        m_helmets.SetActive ( true );
        m_skins.SetActive ( false );
        SetSelectedHelmet ( m_selectedHelmet );
        m_selectedItem = m_selectedHelmet;
        m_skinsSelectedSprite.SetActive ( false );
        m_helmetSelectedSprite.SetActive ( true );
        m_skinMenuControllerInput.SelectImem ( m_selectedHelmet );

        UISounds.PlayGuiButton ();

        m_skinText.color = m_deselectedColor;

    }

    /// <summary>
    /// Finds the current skin's button on first use; SetSelectedSkin falls back to button "0" if
    /// none matched.
    /// </summary>
    public void ShowSkins ()
    {
        m_helmets.SetActive ( false );
        m_skins.SetActive ( true );
        if (m_selectedSkin == null) 
        {
            FindSelectedSkin ();
        }
        SetSelectedSkin ( m_selectedSkin ); 
        m_skinsSelectedSprite.SetActive ( true );
        m_helmetSelectedSprite.SetActive ( false );
        m_helmetText.color = m_deselectedColor;
        m_skinMenuControllerInput.SelectImem ( m_selectedSkin );

        UISounds.PlayGuiButton ();
    }

    /// <summary>
    /// Points the controller input at the chosen item of the active tab.
    /// </summary>
    public void ShowSelectedItem ()
    {
        if ( m_helmets.activeSelf )
        {
            m_skinMenuControllerInput.SelectImem ( m_selectedHelmet );
        }
        else
        {
            m_skinMenuControllerInput.SelectImem ( m_selectedSkin );
        }
    }

    /// <summary>
    /// Highlights the category under the pointer; names other than "helmets" and "skins" do
    /// nothing.
    /// </summary>
    public void PointerEnterCategories (string _name)
    {
        if ( _name == "helmets")
        {
            m_helmetSelectedSprite.SetActive ( true );
            m_helmetText.color = m_selectedColor;
        }
        if (_name == "skins")
        {
            m_skinsSelectedSprite.SetActive ( true );
            m_skinText.color = m_selectedColor;
        }
    }

    /// <summary>
    /// Un-highlights only the category whose panel is hidden, so the active tab stays lit.
    /// </summary>
    public void PointerExitCategories (BaseEventData _event)
    {
        if ( !m_skins.activeSelf)
        {
            m_skinsSelectedSprite.SetActive ( false );
            m_skinText.color = m_deselectedColor;
        }
        if ( !m_helmets.activeSelf)
        {
            m_helmetSelectedSprite.SetActive ( false );
            m_helmetText.color = m_deselectedColor;
        }
    }

    public void ShowButton (bool _val)
    {
    }

    public void DestroyButton ()
    {
        Destroy (m_button);
        m_button = null;
    }

    /// <summary>
    /// Navigates a grid of 4 rows with (count + 1) / 4 columns; index = columns * row + column, and
    /// a positive y moves up. For example, with 15 helmets there are 4 columns: from "5" (row 1,
    /// column 1), direction (1, 0) reaches index 6.
    /// </summary>
    public void SelectNextItem ( Vector2 _direction )
    {
        int rows = 4;
        int columns = (m_helmetsArray.Count+1) / rows;

        int prevIndex = int.Parse ( m_selectedItem.name );
        int currColumn = prevIndex % columns;
        int currRow = prevIndex / columns;

        GameObject tempItem = null;
        currRow -= (int)_direction.y;
        currColumn += (int)_direction.x;

        if ( currRow < 0 )
        {
            currRow = 0;
        }
        if ( currRow >= rows )
        {
            currRow = rows - 1;
        }
        if ( currColumn < 0 )
        {
            currColumn = 0;
        }
        if ( currColumn >= columns )
        {
            currColumn = columns - 1;
        }

        // The bottom-right cell has no helmet: with 15 helmets there are 16 cells, so column 3 of
        // row 3 steps back to column 2, which is index 14.
        if (currRow == rows -1 && currColumn == columns-1) 
        {
            currColumn --;
        }

        tempItem = m_helmetsArray [columns * currRow + currColumn];

        // If the target is already the chosen helmet, takes one more step in the same direction so
        // navigation moves past it.
        if (m_selectedHelmet == tempItem) 
        {
            if (_direction.x != 0) 
            {
                currColumn += (int)_direction.x;
                if ( currColumn < 0 )
                {
                    currColumn = 0;
                }
                if ( currColumn >= columns )
                {
                    currColumn = columns - 1;
                }
            }
            else 
            {
                currRow -= (int)_direction.y;
                if ( currRow < 0 )
                {
                    currRow = 0;
                }
                if ( currRow >= rows )
                {
                    currRow = rows - 1;
                }
            }
            if (currRow == rows -1 && currColumn == columns-1) 
            {
                currColumn --;
            }
            tempItem = m_helmetsArray [columns * currRow + currColumn];
        }

        SelectItem ( tempItem );
    }

    private int GetNextItemInColumn(int _column, int _currIndex, int _direction)
    {
        int rows = (m_helmetsArray.Count+1) / 4;
        if ( _column < 0 || _column >= rows )
        {
            return -1;
        }

        int index = _currIndex + _direction;

        while (!HelmetManager.instance.IsHelmetOpen(index) && index > 0 && index < rows)
        {
            index += _direction;
        }

        return index;
    }

    /// <summary>
    /// Reloads the category labels from the keys "hat" and "skin".
    /// </summary>
    private void UpdateText()
    {
        transform.Find("menu").Find("categories").Find("helmets").Find("text").GetComponent<Text>().text = Localization.GetText("hat");
        transform.Find("menu").Find("categories").Find("skins").Find("text").GetComponent<Text>().text = Localization.GetText("skin");
    }

    /// <summary>
    /// Moves the frame onto the button, records it, then PointerExit hides the pointer and clears
    /// the hint.
    /// </summary>
    private void SetSelectedHelmet ( GameObject _obj )
    {
        m_skinSelectedObjectSprite.SetActive ( true );
        m_skinSelectedObjectSprite.transform.SetParent ( _obj.transform );
        m_skinSelectedObjectSprite.transform.localPosition = new Vector3 (0f, -9f, 0f);
        m_skinSelectedObjectSprite.transform.localScale = new Vector3 ( 1.05f, 1.1f, 1f );

        m_selectedHelmet = _obj;
        PointerExit ( null );
    }

    /// <summary>
    /// A null argument falls back to the button named "0".
    /// </summary>
    private void SetSelectedSkin ( GameObject _obj )
    {
        if (_obj == null) 
        {
            _obj = m_skins.transform.Find ("0").gameObject;
        }
        
        m_skinSelectedObjectSprite.SetActive ( true );
        m_skinSelectedObjectSprite.transform.SetParent ( _obj.transform );
        m_skinSelectedObjectSprite.transform.localPosition = new Vector3 ( 0f, -85f, 0f );
        m_skinSelectedObjectSprite.transform.localScale = new Vector3 ( 1.05f, 1.1f, 1f );
        m_selectedSkin = _obj; 
        PointerExit ( null );
    }

    /// <summary>
    /// Blackens every image under the "skin" child of each locked skin button.
    /// </summary>
    private void ClosingSkins()
    {
        for (int i = 0; i < m_skins.transform.childCount; i++) 
        {
            Transform child = m_skins.transform.GetChild ( i );
            if (!SkinManager.instance.IsSkinOpen ( (SkinEnum)int.Parse ( child.name ) )) 
            {
                Image[] images = child.transform.Find ("skin").GetComponentsInChildren<Image> ();
                for (int j = 0; j < images.Length; j++) 
                {
                    images [j].color = Color.black;
                }
            }
        }
    }

    /// <summary>
    /// Matches button names against SkinManager's current skin type; if none match, m_selectedSkin
    /// stays null.
    /// </summary>
    private void FindSelectedSkin ()
    {
        for (int i = 0; i < m_skins.transform.childCount; i++) 
        {
            Transform child = m_skins.transform.GetChild ( i );
            if (int.Parse ( child.name ) == (int)SkinManager.instance.skinType) 
            {
                SetSelectedSkin ( child.gameObject );
            }
        }
    }

    /// <summary>
    /// Removes the language handler so a destroyed menu is not called back.
    /// </summary>
    void OnDestroy ()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    public static SkinMenu instance
    {
        get
        { 
            return m_instance; 
        }
    }

    private void ShowHelmHint(string tipId)
    {
        m_hintText.text = Localization.GetText(tipId);
    }
}
