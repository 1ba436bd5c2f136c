/*
 * Gamepad handling for one upgrade category page, whose GameObject name picks which reset it
 * requests. While the gamepad is active and the UPGRADE menu is current, Update handles the button
 * 3 reset request in game mode 1 and moves the selection along Button navigation links with the
 * stick or D-pad. The input-change subscription lives in OnEnable and OnDisable, so only enabled
 * pages react. Switching to the gamepad restores the remembered selection or the first element's
 * "button" child. Switching away remembers the selection and then clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UpdateCategoriesControllerInput : MonoBehaviour {

    private MenuType m_type = MenuType.UPGRADE_CATEGORY;

    private float m_exitOffset = 0.5f;
    private float m_exitCurrentOffset;

    private float m_nextButtonOffset = 0.15f;
    private float m_nextButtonOffsetCurrent = 0f;

    private bool m_canNextButton = true;

    /// <summary>
    /// Must have a child named "button", which is the default selection target.
    /// </summary>
    [SerializeField] private GameObject m_firstElement;
    /// <summary>
    /// Selection saved when leaving gamepad input and restored when the gamepad returns.
    /// </summary>
    private GameObject m_currentButton;
    private UpgradesGUI m_upgradesGUI;

    private bool m_isButtonPressed;

    void Start()
    {
        m_upgradesGUI = GetComponentInParent<UpgradesGUI>();
    }

    void OnEnable()
    {
        MyInputManager.instance.OnChangeInput += UpdateInput;
        Activate();
    }

    void OnDisable()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            if (m_currentButton == null)
            {
                EventSystem.current.SetSelectedGameObject(m_firstElement.transform.Find("button").gameObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(m_currentButton);
            }
        }
        else
        {
            // Saved before clearing, because clearing would lose it.
            m_currentButton = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void Activate()
    {
    }

	// Update is called once per frame
	void Update () {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (MyInputManager.instance.currentMenu != MenuType.UPGRADE) return;
        UpdateDelete();
        UpdateNavigation();
    }

    private void UpdateNavigation()
    {
        float Hor = Controller.GetAxis("Horizontal");
        float Ver = Controller.GetAxis("Vertical");
        if (Hor == 0) Hor = Controller.GetAxis("D-PadX");
        if (Ver == 0) Ver = Controller.GetAxis("D-PadY");
        // Same dead zone and latch as in the skin menu: inside ±0.85 re-arms, and a move needs
        // more than 0.9.
        if (Hor <= 0.85 && Hor >= -0.85 && Ver <= 0.85 && Ver >= -0.85)
        {
            m_isButtonPressed = false;
            return;
        }
        if (m_isButtonPressed) return;

        GameObject curButton = EventSystem.current.currentSelectedGameObject;

        if (curButton == null) return;
        Selectable nextSelectable = null;

        if (Hor > 0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnRight;
        if (Hor < -0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnLeft;
        if (Ver > 0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnUp;
        if (Ver < -0.9) nextSelectable = curButton.GetComponent<Selectable>().navigation.selectOnDown;

        // The target must carry a Button, because interactable is read from that component.
        if (nextSelectable != null && nextSelectable.gameObject.GetComponent<Button>().interactable)
        {
            EventSystem.current.SetSelectedGameObject(nextSelectable.gameObject);
            m_isButtonPressed = true;
            print(m_isButtonPressed);
        }
    }

    private void UpdateDelete()
    {
        // Resets are requested only in game mode 1.
        if (GameMode.GetGameMode() != 1) return;
        // Not latched. After a press the menu switches to YES_NO_DIALOG, so Update's UPGRADE check
        // stops the repeat on the next frame.
        if (Controller.GetButton(3))
        {
            switch (gameObject.name)
            {
                case "fireguns": m_upgradesGUI.SetResetFireguns(); break;
                case "explosives": m_upgradesGUI.SetResetExplosives(); break;
                case "melee": m_upgradesGUI.SetResetMelee(); break;
                case "other": m_upgradesGUI.SetResetOther(); break;
            }
           
            // The sibling "confirm_reset" must carry ResetProgressControllerInput. It is shown
            // before the menu changes.
            transform.parent.Find("confirm_reset").GetComponent<ResetProgressControllerInput>().Show();
            MyInputManager.instance.ChangeMenu(MenuType.YES_NO_DIALOG);
        }
    }

    /// <summary>
    /// Counts up from the reset done in SelectFirstElement. After 0.5 s, button 1 returns to the
    /// UPGRADE menu and clears the selection. The timer is not reset here, so a held button keeps
    /// firing.
    /// </summary>
    private void UpdateExit()
    {
        m_exitCurrentOffset += Time.deltaTime;
        if (m_exitCurrentOffset < m_exitOffset) return;
        if (Controller.GetButton(1))
        {
            MyInputManager.instance.ChangeMenu(MenuType.UPGRADE);
            EventSystem.current.SetSelectedGameObject(null); 
        }
    }

    public void SelectFirstElement()
    {
        m_exitCurrentOffset = 0;
        EventSystem.current.SetSelectedGameObject(
            m_firstElement.transform.Find("button").gameObject);
    }

    /// <summary>
    /// Auto-repeat for the D-pad. Releasing it sets m_canNextButton, which forces the timer to the
    /// threshold, so the first press moves at once. While the D-pad is held, the next moves come
    /// every 0.15 s. Example: holding right for 0.4 s moves at about 0, 0.15 and 0.30 s.
    /// </summary>
    private void UpdateDPad()
    {
        if (MyInputManager.instance.currentMenu != MenuType.UPGRADE) return;
        m_nextButtonOffsetCurrent += Time.deltaTime;
        float h = Controller.GetAxis("D-PadX");
        float v = Controller.GetAxis("D-PadY");

        if (h == 0 && v == 0) m_canNextButton = true;

        if (m_canNextButton) m_nextButtonOffsetCurrent = m_nextButtonOffset;

        if (m_nextButtonOffsetCurrent < m_nextButtonOffset) return;

        m_nextButtonOffsetCurrent = 0;

        GameObject curButton = EventSystem.current.currentSelectedGameObject;
       
        if (h > 0)
        {   
            if (curButton.GetComponent<Selectable>().navigation.selectOnRight != null)
            {
                NextButton(curButton.GetComponent<Selectable>().navigation.selectOnRight.gameObject);
            }

            m_canNextButton = false;
        }
        if (h < 0)
        {  
            if (curButton.GetComponent<Selectable>().navigation.selectOnLeft != null)
            {
                NextButton(curButton.GetComponent<Selectable>().navigation.selectOnLeft.gameObject);
            }
            
            m_canNextButton = false;
        }
        if (v > 0)
        {
            if (curButton.GetComponent<Selectable>().navigation.selectOnUp != null)
            {
                NextButton(curButton.GetComponent<Selectable>().navigation.selectOnUp.gameObject);
            }
            
            m_canNextButton = false;
        }
        if (v < 0)
        {
            if (curButton.GetComponent<Selectable>().navigation.selectOnDown != null)
            {
                NextButton(curButton.GetComponent<Selectable>().navigation.selectOnDown.gameObject);
            }
            
            m_canNextButton = false;
        }
    }

    /// <summary>
    /// Skips targets whose own GameObject is inactive.
    /// </summary>
    private void NextButton(GameObject _button)
    {
        if (_button.activeSelf)
            EventSystem.current.SetSelectedGameObject(_button);
    }
}
