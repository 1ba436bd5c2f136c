/*
 * Drives gamepad navigation for one main-menu or pause-menu button group, chosen by the
 * Inspector's menu type. Start caches optional lock icons and hints for the sandbox and desert
 * buttons and subscribes to input and menu changes. It also turns off Unity's automatic navigation
 * on child buttons, so selection moves only through UpdateNavigation, which still reads their
 * stored links. Each gamepad frame, unless controller options are open, Update first handles B for
 * the pause menu, then stick or D-pad moves. It then shows a lock icon and hint while a locked
 * sandbox or desert button is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenuControolerInput : MonoBehaviour
{
    /// <summary>
    /// UpdateInput and UpdateNavigation act only while the input manager's current menu equals this
    /// value. B-closing works only when it is PAUSE.
    /// </summary>
    [SerializeField]
    private MenuType    m_type;

    private bool            m_canNextButton         = true; // можно ли перейти на другую кнопку
    private float           m_nextButtonOffset      = 0.15f; // смещение для перехода на другую кнопку
    private float           m_nextButtonOffsetCurrent = 0f; // текущее смещение для перехода на другую кнопку
    private GameObject      m_sandboxSelected;              // значёк замка у кнопки песочницы
    private GameObject      m_desertSelected;               // значёк замка у кнопки песочницы (desert mode)

    private GameObject      m_sandboxHint;                  // подсказка о том, что песочница закрыта
    private GameObject      m_desertHint;                   // подсказка о том, что песочница (desert mode) закрыта
    private PauseMenu       m_pauseMenu;                    // скрипт паузы
    private MainMenuGUI     m_mainMenu;                     // скрипт главного меню
    private EventSystem     m_currentEventSystem;           // текущий EventSystem

    /// <summary>
    /// Set to 0.1 on each change to PAUSE and counted down in UpdatExitPauseMenu, so B is ignored
    /// for 0.1 s after the pause menu opens.
    /// </summary>
    private float           m_offset                = 0; // смещение для переключения меню

    private bool            m_isButtonBPressed      = false; // нажата ли кнопка выхода из паузы

    /// <summary>
    /// Latch allowing one move per push: set after a move, cleared when both axes return inside
    /// ±0.85.
    /// </summary>
    private bool            m_isButtonPressed       = false; // нажата ли кнопка навигации

    void Start()
    {
        // Both buttons are optional. When absent, their fields stay null and Update skips the lock
        // display for them.
        if (transform.Find("sandbox") != null)
        {
            m_sandboxSelected   = transform.Find("sandbox/selected").gameObject;
            m_sandboxHint       = transform.Find("sandbox/sandbox_help_text").gameObject;
        }

        if (transform.Find("desert") != null)
        {
            m_desertSelected = transform.Find("desert/selected").gameObject;
            m_desertHint     = transform.Find("desert/sandbox_help_text").gameObject;
        }    

        m_pauseMenu = GetComponentInParent<PauseMenu>();
        m_mainMenu  = GetComponentInParent<MainMenuGUI>();

        m_currentEventSystem = EventSystem.current;

        // подписка на смену ввода
        if (MyInputManager.isAvailable)
        {
            MyInputManager.instance.OnChangeInput += UpdateInput;
        }
        // подписка на смену меню
        if (MyInputManager.isAvailable)
        {
            MyInputManager.instance.OnChangeMenu += UpdateMenu;
        }

        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            UpdateInput(MyInputManager.instance.currentInput);
        }

        ChangeNavigation();
    }

    /// <summary>
    /// Navigation is a struct, so each child Button's value is copied, set to mode None and
    /// assigned back. The selectOnUp/Down/Left/Right links stay stored for UpdateNavigation.
    /// </summary>
    private void ChangeNavigation()
    {
        Navigation navigation = new Navigation();
        for (int i = 0; i < transform.childCount; i++)
        {
            Button button = transform.GetChild(i).GetComponent<Button>();
            if (button)
            {
                navigation = button.navigation;
                navigation.mode = Navigation.Mode.None;
                button.navigation = navigation;
            }
        }
    }

    /// <summary>
    /// Acts for the current menu only. Gamepad selects the child named play; any other input clears
    /// the selection.
    /// </summary>
    private void UpdateInput(InputType _type)
    {
        if (MyInputManager.instance.currentMenu != m_type) return;
        if (_type == InputType.GAMEPAD)
        {
            EventSystem.current.SetSelectedGameObject(transform.Find("play").gameObject);
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Runs for every instance. The delay matters only to the pause-menu instance, the only one
    /// that reads m_offset.
    /// </summary>
    private void UpdateMenu(MenuType _type)
    {
        if (_type == MenuType.PAUSE)
        {
            m_offset = 0.1f;
            ChangeNavigation();
        }
    }

    void OnDestroy()
    {
        // отписка от смены ввода
        if (MyInputManager.isAvailable)
        {
            MyInputManager.instance.OnChangeInput -= UpdateInput;
        }
        // отписка от смены меню
        if (MyInputManager.isAvailable)
        {
            MyInputManager.instance.OnChangeMenu -= UpdateMenu;
        }
    }

    void Update()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;

        if (m_mainMenu && m_mainMenu.isControllerOptionsShow) return;

        UpdatExitPauseMenu();
        UpdateNavigation();

        if (m_currentEventSystem.currentSelectedGameObject)
        {
            GameObject obj = m_currentEventSystem.currentSelectedGameObject;

            // показать замочек для песочницы
            if (m_sandboxSelected != null)
            {
                // Icon and hint are toggled together. The activeSelf checks keep SetActive from
                // being called every frame.
                if (obj.name == "sandbox" && !GameSave.IsSandboxAvaible())
                {
                    if (!m_sandboxSelected.activeSelf)
                    {
                        m_sandboxSelected.SetActive(true);
                        m_sandboxHint.SetActive(true);
                    }
                }
                else
                {
                    if (m_sandboxSelected.activeSelf)
                    {
                        m_sandboxSelected.SetActive(false);
                        m_sandboxHint.SetActive(false);
                    }
                }
            }

            // показать замочек для песочницы (desert mode)
            if (m_desertSelected != null)
            {
                if (obj.name == "desert" && !GameSave.IsDesertModeAvailable())
                {
                    if (!m_desertSelected.activeSelf)
                    {
                        m_desertSelected.SetActive(true);
                        m_desertHint.SetActive(true);
                    }
                }
                else
                {
                    if (m_desertSelected.activeSelf)
                    {
                        m_desertSelected.SetActive(false);
                        m_desertHint.SetActive(false);
                    }
                }
            }
        }

    }

    private void UpdateNavigation()
    {
        // только для своего типа меню

        if (MyInputManager.instance.currentMenu != m_type) return;

        // Despite the names, v holds the horizontal axis and h the vertical one. Each falls back
        // to its D-pad axis only when the stick reads exactly 0.
        float v = Controller.GetAxis("Horizontal");
        float h = Controller.GetAxis("Vertical");

        if (v == 0) v = Controller.GetAxis("D-PadX");
        if (h == 0) h = Controller.GetAxis("D-PadY");

        // кнопка не была нажата - выйти отсюда
        if (v <= 0.85f && v >= -0.85f && h <= 0.85f && h >= -0.85f)
        {
            // A new move needs both axes to pass through this zone first.
            m_isButtonPressed = false;
            return;
        }
        else
        {
            // кнопка уже была нажата - выйти отсюда
            if (m_isButtonPressed) return;
        }
    
        GameObject selectedGO = EventSystem.current.currentSelectedGameObject;

        if (selectedGO == null) return;

        // если выделена кнопка настроек, то движение вправо не принимать во внимание
        if (selectedGO.name == "option" && v > 0) return;

        // A push between 0.85 and 0.9 leaves s null. For example, v = 0.87 passes the release
        // check but matches no direction, so nothing moves and the latch stays clear.
        Selectable s = null;

        // выбрать кнопку по навигации
        if (v > 0.9f)
        {
            s = selectedGO.GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnRight;
        }

        if (v < -0.9f)
        {
            s = selectedGO.GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnLeft;
        }

        // Later checks overwrite earlier ones, so on a diagonal the vertical direction wins: v =
        // 0.95 with h = -0.95 ends with selectOnDown.
        if (h > 0.9f)
        {
            s = selectedGO.GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnUp;
        }

        if (h < -0.9f)
        {
            s = selectedGO.GetComponent<UnityEngine.UI.Selectable>().navigation.selectOnDown;
        }

        // переходить только на активные кнопки или на кнопки песочницы
        if (s != null)
        {
            // Sandbox and desert are accepted even when not interactable, so the lock icon and
            // hint can appear for them. Without a move the latch stays clear and the push is
            // re-checked next frame.
            if (s.interactable || s.name == "sandbox" || s.name == "desert")
            {
                EventSystem.current.SetSelectedGameObject(s.gameObject);
                m_isButtonPressed = true;
            }
        }
    }

    /// <summary>
    /// Gates in order: the pause-menu instance, pause as the current menu, an expired delay, and B
    /// released since it was flagged. B then clears selection and closes the pause menu, but only
    /// if it is showing.
    /// </summary>
    private void UpdatExitPauseMenu()
    {
        // только для меню паузы
        if (m_type != MenuType.PAUSE) return;
        // текущий тип меню
        if (MyInputManager.instance.currentMenu != MenuType.PAUSE)  return;
        // смещение еще работает - вернуться отсюда
        if (m_offset > 0f) { m_offset -= Time.deltaTime; return; }
        // кнопка выхода
        if (m_isButtonBPressed == true)
        {
            if (!Controller.GetButton(Controller.BUTTON_B))
            {
                m_isButtonBPressed = false;
            }
            return;
        }

        if (Controller.GetButton(Controller.BUTTON_B) && m_pauseMenu.isShowing == true)
        {
            m_currentEventSystem.SetSelectedGameObject(null);
            m_pauseMenu.Hide();            
        }
    }

    private void NextButton(GameObject _button)
    {
        if (_button.activeSelf) m_currentEventSystem.SetSelectedGameObject(_button);
    }

    // установить признак нажатия кнопки выхода
    public void SetButtonBPressed(bool _val)
    {
        // While true, UpdatExitPauseMenu ignores B until it is released.
        m_isButtonBPressed = _val;
    }
}
