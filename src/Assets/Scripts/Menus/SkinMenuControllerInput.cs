/*
 * Drives the skin and helmet menu from a gamepad. Update does work only while the gamepad is the
 * current input and the skin menu is the current menu. Each frame it polls button 1 to run
 * SkinMenu.SelectHelmet, the bumpers to switch between the helmet and skin lists, button 0 to
 * click the selected item, and the stick or D-pad to move the EventSystem selection along each
 * Button's explicit navigation links. Show subscribes to input changes and Hide unsubscribes, so
 * the two must be called in pairs. The controller and mouse exit buttons are swapped on Show and
 * on every input change.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinMenuControllerInput : MonoBehaviour {

    /// <summary>
    /// Compared with MyInputManager.currentMenu, so none of the polling runs while another menu is
    /// current.
    /// </summary>
    private MenuType m_type = MenuType.SKIN;

    /// <summary>
    /// Counts down from 0.5 s. Button 1 is ignored until it goes below zero, and each press resets
    /// it, so holding the button fires at most once every half second.
    /// </summary>
    private float m_exitOffset = 0.5f;

    /// <summary>
    /// Minimum number of seconds between two item clicks. m_chooseItemOffsetCurrent adds up frame
    /// time toward this value.
    /// </summary>
    private float m_chooseItemOffset = 0.3f;
    private float m_chooseItemOffsetCurrent;

    private float m_selectingItemOffset = 0.3f;
    private float m_selectingItemOffsetCurrent;

    /// <summary>
    /// Latch that lets a held bumper switch category once. It is cleared only when neither bumper
    /// is held.
    /// </summary>
    private bool m_isBumperPressed;

    private float m_nextButtonOffset = 0.15f;
    private float m_nextButtonOffsetCurrent;

    private bool m_canNextButton = true;

    private GameObject m_exitButtonController;
    private GameObject m_exitButtonMouse;

    /// <summary>
    /// Navigation latch: set after a move, cleared when the stick and D-pad return inside the 0.85
    /// dead zone.
    /// </summary>
    private bool m_isButtonPressed;

    private GameObject m_skinContaner, m_hatContaner;

	/// <summary>
	/// Child lookups by path. SetExitButton calls this method itself when the references are still
	/// null, because Show can run before Start.
	/// </summary>
	void Start () {
        m_exitButtonController = transform.Find("bot").Find("okController").gameObject;
        m_exitButtonMouse = transform.Find("bot").Find("ok").gameObject;
        m_skinContaner = transform.Find("holder").Find("skins").gameObject;
        m_hatContaner = transform.Find("holder").Find("helmets").gameObject;
    }
	
	// Update is called once per frame
	void Update () {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (m_type != MyInputManager.instance.currentMenu) return;
        UpdateExit();
        UpdateCategories();
        UpdateChooseItem();
        UpdateNavigation();
	}

    /// <summary>
    /// Has no effect under mouse input, so the EventSystem selection there is left as it is.
    /// </summary>
    public void SelectImem(GameObject _item)
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
       
        EventSystem.current.SetSelectedGameObject(_item);
    }

    public void DeselectAllItem()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;

        EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Each call adds one more UpdateInput handler, so calling Show twice without Hide makes every
    /// input change run twice.
    /// </summary>
    public void Show()
    {
        MyInputManager.instance.OnChangeInput += UpdateInput;
        SetExitButton();
        ChangeNavigation();
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            // Restores the highlight on the current item when the gamepad takes over again.
            SkinMenu.instance.ShowSelectedItem();
        }
        SetExitButton();
    }

    public void Hide()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private void UpdateExit()
    {
        m_exitOffset -= Time.deltaTime;
        if (m_exitOffset >= 0) return;
        if (Controller.GetButton(1))
        {
            m_exitOffset = 0.5f;
            SkinMenu.instance.SelectHelmet();
        }
    }

    //переключение категорий 
    private void UpdateCategories()
    {
        // Button 4 opens helmets and button 5 opens skins. Because of the else-if, button 4 wins
        // if both are held.
        if (Controller.GetButton(4)) //первый бампер
        {
            if (!m_isBumperPressed)
            {
                m_isBumperPressed = true;
                // Clears the old category highlight before the new one is marked.
                SkinMenu.instance.PointerExitCategories(null);
                SkinMenu.instance.PointerEnterCategories("helmets");
                SkinMenu.instance.ShowHelmets();
                // Turns off built-in navigation on the buttons of the list that was just shown.
                ChangeNavigation();
            }
        }
        else if (Controller.GetButton(5))//второй бампер
        {
            if (!m_isBumperPressed)
            {
                m_isBumperPressed = true;
                SkinMenu.instance.PointerExitCategories(null);
                SkinMenu.instance.PointerEnterCategories("skins");
                SkinMenu.instance.ShowSkins();
                ChangeNavigation();
            }
        }
        else
        { m_isBumperPressed = false; }
    }

    //перекл видимости кнопок 
    private void SetExitButton()
    {
        if (m_exitButtonController == null) Start();
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            m_exitButtonController.SetActive(true);
            m_exitButtonMouse.SetActive(false);
        }
        else
        {
            m_exitButtonController.SetActive(false);
            m_exitButtonMouse.SetActive(true);
        }
    }

    //выбор итема
    private void UpdateChooseItem()
    {
        // At 60 fps this takes about 18 frames (0.3 / 0.0167) before button 0 is read again.
        m_chooseItemOffsetCurrent += Time.deltaTime;
        if (m_chooseItemOffsetCurrent < m_chooseItemOffset) return;
        if (Controller.GetButton(0)) //по нажатию "А"
        {
            m_chooseItemOffsetCurrent = 0;
            SkinMenu.instance.ClickItem();
        }
    }

    /// <summary>
    /// Sets the navigation mode of every Button in both containers to None, so the built-in
    /// EventSystem navigation stops moving the selection. Only child 0 is checked as a marker: if
    /// it is already None, the whole container is skipped. Each container needs a child 0 that has
    /// a Button. Only the mode changes. The explicit selectOn targets are written back unchanged,
    /// and UpdateNavigation reads those fields directly.
    /// </summary>
    private void ChangeNavigation()
    {
        Navigation navigation = new Navigation();

        if (m_skinContaner.transform.GetChild(0).GetComponent<Button>().navigation.mode != Navigation.Mode.None)
        {
            for (int i = 0; i < m_skinContaner.transform.childCount; i++)
            {
                Button btn = m_skinContaner.transform.GetChild(i).GetComponent<Button>();

                if (btn)
                {
                    // Navigation is a struct, so it must be copied, edited and then assigned back
                    // for the change to take effect.
                    navigation = btn.navigation;
                    navigation.mode = Navigation.Mode.None;
                    btn.navigation = navigation;
                }
            }
        }

        if (m_hatContaner.transform.GetChild(0).GetComponent<Button>().navigation.mode != Navigation.Mode.None)
        {
            for (int i = 0; i < m_hatContaner.transform.childCount; i++)
            {
                Button btn = m_hatContaner.transform.GetChild(i).GetComponent<Button>();

                if (btn)
                {
                    navigation = btn.navigation;
                    navigation.mode = Navigation.Mode.None;
                    btn.navigation = navigation;
                }
            }
        }
    }

    //навигация
    private void UpdateNavigation()
    {
        if (MyInputManager.instance.currentMenu != m_type) return;
        float Hor = Controller.GetAxis("Horizontal");
        float Ver = Controller.GetAxis("Vertical");
        // The D-pad is used for an axis only when the stick reads exactly 0 on that axis.
        if (Hor == 0) Hor = Controller.GetAxis("D-PadX");
        if (Ver == 0) Ver = Controller.GetAxis("D-PadY");
        // Dead zone. Values between 0.85 and 0.9 neither release the latch nor move the selection.
        // For example, Hor 0.87 does nothing.
        if (Hor <= 0.85 && Hor >= -0.85 && Ver <= 0.85 && Ver >= -0.85)
        {
            m_isButtonPressed = false;
            return;
        }
        if (m_isButtonPressed) return;

        GameObject curButton = EventSystem.current.currentSelectedGameObject;

        if (curButton == null) return;
        Selectable nextSelectable = null;

        // Later checks overwrite earlier ones, so on a diagonal the vertical direction wins. For
        // example, Hor 0.95 with Ver -0.95 gives selectOnDown.
        if (Hor > 0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnRight;
        if (Hor < -0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnLeft;
        if (Ver > 0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnUp;
        if (Ver < -0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnDown;

        // A missing or non-interactable target leaves the latch clear, so the move is tried again
        // every frame while the stick is held.
        if (nextSelectable != null && nextSelectable.interactable)
        {
            EventSystem.current.SetSelectedGameObject(nextSelectable.gameObject);
            m_isButtonPressed = true;
        }
    }

    /// <summary>
    /// Selects the button only when the object itself is active.
    /// </summary>
    private void NextButton(GameObject _button)
    {
        if (_button.activeSelf)
        {
            EventSystem.current.SetSelectedGameObject(_button);
        }
    }

}
