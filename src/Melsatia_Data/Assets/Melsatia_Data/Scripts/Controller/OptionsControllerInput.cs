/*
 * Handles the gamepad B button for the options panel of either the main menu or the pause menu.
 * Start finds both menu scripts on the object named Canvas and turns off automatic navigation on
 * child Selectables. Each frame, after any flagged B press has been released, a held B closes
 * whichever options panel reports itself shown and reselects that menu's option entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsControllerInput : MonoBehaviour
{
    private MainMenuGUI         m_mainMenuGUI;                          // главное меню
    private PauseMenu        m_pauseMenuGUI;                            // меню паузы
    private bool                m_isButtonPressed       = false;        // нажата ли кнопка передвижения
    private bool                m_isButtonBPressed      = false;        // нажата ли кнопка выхода
    // Use this for initialization
    void Start()
    {
        // Both come from the same Canvas object, and either may be missing there; Update
        // null-checks each one.
        m_mainMenuGUI       = GameObject.Find("Canvas").GetComponent<MainMenuGUI>();
        m_pauseMenuGUI      = GameObject.Find("Canvas").GetComponent<PauseMenu>();
        ChangeNavigation();
    }

    /// <summary>
    /// Applies to every child Selectable, not only Buttons. The navigation struct is copied,
    /// changed and written back.
    /// </summary>
    private void ChangeNavigation()
    {
        Navigation navigation = new Navigation();
        for (int i = 0; i < transform.childCount; i++)
        {
            Selectable button = transform.GetChild(i).GetComponent<Selectable>();
            if (button)
            {
                navigation          = button.navigation;
                navigation.mode     = Navigation.Mode.None; 
                button.navigation   = navigation;
            }
        }
    }

    /// <summary>
    /// Shows the selected object's child named selection only under gamepad input; under other
    /// input the highlight is left unchanged. If that child is missing, Find returns null and the
    /// call throws.
    /// </summary>
    public void Select(BaseEventData _data)
    {
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            _data.selectedObject.transform.Find("selection").gameObject.SetActive(true);
        }
    }

    public void Deselect(BaseEventData _data)
    {
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            _data.selectedObject.transform.Find("selection").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Not gated on gamepad input or current menu, so B is read whenever this component updates. If
    /// both panels report shown, both close in the same frame.
    /// </summary>
    void Update()
    {
        // ждать отпускания кнопки выхода
        if (m_isButtonBPressed)
        {
            if (!Controller.GetButton(Controller.BUTTON_B))
            {
                m_isButtonBPressed = false;
            }
            return;
        }

        // главное меню
        if (m_mainMenuGUI != null && m_mainMenuGUI.isOptionShow == true && Controller.GetButton(Controller.BUTTON_B) == true)
        {
            m_mainMenuGUI.ShowOptions(false);
            m_mainMenuGUI.SetSelectedElement("option");
        }

        // меню паузы
        if (m_pauseMenuGUI != null && m_pauseMenuGUI.isOptionShow && Controller.GetButton(Controller.BUTTON_B))
        {
            m_pauseMenuGUI.ShowOptions(false);
            m_pauseMenuGUI.SetSelectedElement("option");
        }
    }

    private void UpdateNavigation()
    {
        float v = Controller.GetAxis("Horizontal");
        float h = Controller.GetAxis("Vertical");

        // кнопка не была нажата
        if (v <= 0.85f && v >= -0.85f && h <= 0.85f && h >= -0.85f)
        {
            m_isButtonPressed = false;
            return;
        }
        else
        {
            // кнопка уже была нажата
            if (m_isButtonPressed) return;
        }

        GameObject selectedGO = EventSystem.current.currentSelectedGameObject;

        UnityEngine.UI.Selectable s  = null;
        // выбрать кнопку по навигации
        if (v > 0.9f)
        {
            s = selectedGO.GetComponent<Selectable>().navigation.selectOnRight;
        }

        if (v < 0.9f)
        {
            s = selectedGO.GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnLeft;
        }

        if (h > 0.9f)
        {
            s = selectedGO.GetComponent<Selectable>().navigation.selectOnUp;
        }

        if (h < 0.9f)
        {
            s = selectedGO.GetComponent<Selectable>().navigation.selectOnDown;
        }

        if (s != null && s.interactable)
        {
            EventSystem.current.SetSelectedGameObject(s.gameObject);
            m_isButtonPressed = true;
        }
    }

    // установить признак нажатия кнопки выхода
    public void SetButtonBPressed(bool _val)
    {
        // Setting true makes Update ignore B until the button is released.
        m_isButtonBPressed = _val;
    }
}
