/*
 * Handles gamepad input for the room-loading panel, on the same object as LoadRoomGUI. Each frame,
 * when input is gamepad and the input manager's current menu is LOAD, Update does three things. It
 * checks the bumpers to switch between local and workshop rooms. It checks B to step back. It
 * checks for a right push that moves from the room list into the room-info buttons. The
 * m_inRoomInfo flag records which of the two areas holds the selection and decides what B does.
 * OnEnable and OnDisable add and remove the input-change handler that resets selection to the
 * first room.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadRoomControllerInput : MonoBehaviour 
{
    private MyInputManager      m_inputManager;                                 // менеджер ввода
    private MenuType            m_type                              = MenuType.LOAD; // тип меню
    private LoadRoomGUI         m_loadRoomGUI;                                  // GUI загрузки комнат
    /// <summary>
    /// When true, B returns selection to the chosen room in the list; when false, B closes the
    /// whole load menu.
    /// </summary>
    private bool                m_inRoomInfo                        = false;        // находится ли выбор в информации о комнате
    private Button              m_localButton;                                  // кнопка локальных комнат
    private Button              m_cloudButton;                                  // кнопка комнат с воркшопа
    private Button              m_loadButton;                                   // кнопка загрузки комнаты
    private Button              m_shareButton;                                  // кнопка публикации комнаты
    private Button              m_delButton;                                    // кнопка удаления комнаты
    private float               m_buttonOffset                      = 0.3f;         // смещение между нажатиями кнопок
    /// <summary>
    /// Seconds since the last handled B press. It grows every gated frame and is reset to 0 only
    /// when B is handled. At 60 frames per second, 0.3 s is about 18 frames, so a held B steps back
    /// at most once per 18 frames.
    /// </summary>
    private float               m_currentButtonOffset               = 0f;           // текущее смещение между кнопками

    void Start()
    {
        // компоненты
        m_loadRoomGUI = GetComponent<LoadRoomGUI>();
        // Children are found by name. If local, cloud or room_info/load, share or delete is
        // missing, Find returns null and the GetComponent call throws.
        m_localButton = transform.Find("local").GetComponent<Button>();
        m_cloudButton = transform.Find("cloud").GetComponent<Button>();
        m_loadButton = transform.Find("room_info").Find("load").GetComponent<Button>();
        m_shareButton = transform.Find("room_info").Find("share").GetComponent<Button>();
        m_delButton = transform.Find("room_info").Find("delete").GetComponent<Button>();

        // первая комната в списке
        EventSystem.current.SetSelectedGameObject(m_loadRoomGUI.GetFirstRoomInList()); 

        m_inputManager= MyInputManager.instance;
    }

    #region PUBLIC
    /// <summary>
    /// Selects Load if it is interactable, otherwise Share. It then marks the selection as inside
    /// the info panel, so that B leads back to the list.
    /// </summary>
    public void SelectRoom() 
    {
        if (m_loadButton.interactable)
        {
            EventSystem.current.SetSelectedGameObject(m_loadButton.gameObject);
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(m_shareButton.gameObject);
        }

        m_inRoomInfo    = true;          
    }

    public void SelectShareButton()
    {
        EventSystem.current.SetSelectedGameObject(m_shareButton.gameObject);
    }

    public void Reset() 
    {
        m_inRoomInfo    = false;
    }
    #endregion

    #region PRIVATE

    // выбрать первый элемент при смене ввода на геймпад
    private void SelectFirstElemt(InputType _type)
    {
        // Acts only on a switch to gamepad while LOAD is the current menu, putting selection on
        // the first room and leaving room-info mode.
        if(_type == InputType.GAMEPAD && m_type== m_inputManager.currentMenu)
        {
            EventSystem.current.SetSelectedGameObject(m_loadRoomGUI.GetFirstRoomInList());
            m_inRoomInfo    = false;
        }
    }

    // при показе панели
    void OnEnable()
    {
        // The handler is added on every enable and removed in OnDisable. On the first enable,
        // OnEnable runs before Start, so the GUI reference is still null and the selection step is
        // skipped; Start selects the first room instead.
        MyInputManager.instance.OnChangeInput += SelectFirstElemt;

        // компоненты ещё не получены
        if (m_loadRoomGUI == null) return;

        // геймпад
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            // первая комната в списке
            EventSystem.current.SetSelectedGameObject(m_loadRoomGUI.GetFirstRoomInList());
        }
    }

    // при скрытии панели
    void OnDisable()
    {
        // If the panel is disabled before Start has run, the cached manager is still null. The
        // singleton is then used to remove the handler that OnEnable added.
        if (m_inputManager == null)
        {
            m_inputManager = MyInputManager.instance;
        }
        m_inputManager.OnChangeInput -= SelectFirstElemt; 

        m_inRoomInfo    = false;
    }

    void Update()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (m_type != m_inputManager.currentMenu) return;

        // Bumpers are handled first. A category switch therefore clears m_inRoomInfo before
        // UpdateExit reads it in the same frame.
        UpdateCategories();
        UpdateExit();
        UpdateSelectRoom();
    }

    private void UpdateSelectRoom()
    {
        // если показана информация о комнате, то перейти к ней по нажатию вправо
        if (m_loadRoomGUI.isInfoShowing && !m_inRoomInfo)
        {
            float axis = Controller.GetAxis("Horizontal");
            // Only a strong right push (over 0.8) enters the panel. Once m_inRoomInfo is true,
            // holding the stick does not re-enter it.
            if (axis > 0.8f)
            {
                SelectRoom();
                m_inRoomInfo    = true;
            }
        }
    }

    // выход назад
    private void UpdateExit()
    {
        // время

        m_currentButtonOffset += Time.deltaTime;
        // Below 0.3 s of accumulated time, B is ignored.
        if (m_currentButtonOffset >= m_buttonOffset)
        {
            // выход
            if (Controller.GetButton(Controller.BUTTON_B))
            {
                // если была показана информация комнаты, то вернуться к списку комнат
                if (m_inRoomInfo)
                {
                    // выбранная комната в списке
                    EventSystem.current.SetSelectedGameObject(RoomSelectButton.currentSelectedButton.gameObject);
                }
                else
                {
                    Game.instance.pauseMenu.HideLoadRoomMenu();
                    Game.instance.pauseMenu.SetSelectedElement("load_room");
                }
                m_inRoomInfo    = false;
                m_currentButtonOffset=0;
            }
        }
    }

    // сортировка категорий комнат
    private void UpdateCategories()
    {
        // локальные комнаты
        if (Controller.GetButton(Controller.BUMPER_LEFT))
        {
            // The early return means the right bumper is ignored in a frame where both bumpers are
            // held.
            m_loadRoomGUI.ShowLocalRooms();
            m_loadRoomGUI.HideRoomInfo();
            // первая комната в списке
            EventSystem.current.SetSelectedGameObject(m_loadRoomGUI.GetFirstRoomInList());
            m_inRoomInfo    = false;

            return;
        }
        // комнаты с воркшопа
        if (Controller.GetButton(Controller.BUMPER_RIGHT))
        {
            m_loadRoomGUI.ShowWorkshopRooms();
            m_loadRoomGUI.HideRoomInfo();
            // первая комната в списке
            EventSystem.current.SetSelectedGameObject(m_loadRoomGUI.GetFirstRoomInList());
            m_inRoomInfo    = false;
            return;
        }
    }
    /// <summary>
    /// Moves to the room below the current one through its explicit navigation links, else to the
    /// room above, else clears selection. Requires RoomSelectButton.currentSelectedButton to be
    /// set.
    /// </summary>
    internal void SelectNextRoom()
    {
        if (RoomSelectButton.currentSelectedButton.navigation.selectOnDown != null)
        {
            EventSystem.current.SetSelectedGameObject(RoomSelectButton.currentSelectedButton.navigation.selectOnDown.gameObject);
        }
        // переход на предыдущий элемент
        else
        {
            if (RoomSelectButton.currentSelectedButton.navigation.selectOnUp != null)
            {
                EventSystem.current.SetSelectedGameObject(RoomSelectButton.currentSelectedButton.navigation.selectOnUp.gameObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }
    /// <summary>
    /// Clears selection and leaves room-info mode, so the next B press closes the load menu.
    /// </summary>
    internal void DeleteRoom()
    {
        EventSystem.current.SetSelectedGameObject(null);
        m_inRoomInfo    = false;
    }
    #endregion
}
