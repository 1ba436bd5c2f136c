/*
 * Handles gamepad input in the room-sharing panel: a description field, a share button and a
 * workshop-terms button stacked vertically. Show hides the share button under gamepad input and
 * subscribes to input changes, so the button reappears for keyboard and mouse. Hide unsubscribes
 * and clears selection, so the two must be called in pairs. With gamepad input and SHARE as the
 * current menu, B closes the panel through LoadRoomGUI. A vertical push moves to the neighbouring
 * element after a 0.2 s delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShareMenuControllerInput : MonoBehaviour 
{
    private MyInputManager      m_inputManager;                                 // менеджер ввода
    private MenuType            m_type                      = MenuType.SHARE;   // тип меню
    private LoadRoomGUI         m_loadRoomGUI;                                  // меню загрузки комнат
    // --- SHARING ROOM ---
    private GameObject          m_description;                                  // поле описания комнаты
    private GameObject          m_share;                                        // кнопка публикации комнаты
    private GameObject          m_workshop;                                     // кнопка условий воркшопа

    private GameObject          m_currentSelectedObject     = null;             // текущий выбранный объект

    void Start()
    {
        m_loadRoomGUI = GetComponentInParent<LoadRoomGUI>();
        m_inputManager = MyInputManager.instance;

        m_description   = transform.Find("room_description").gameObject;
        m_share         = transform.Find("share").gameObject;
        m_workshop      = transform.Find("workshop_terms").gameObject;
    }

    public void Show() 
    {
        // Show can run before Start has cached these, so they are looked up here when still null.
        if (m_share == null)
        {
            m_share = transform.Find("share").gameObject;
        }

        if (m_description == null)
        {
            m_description = transform.Find("room_description").gameObject;
        }

        // если ввод с геймпада, то скрыть кнопку публикации
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            m_share.SetActive(false);
        }

        // Hide removes this handler. Calling Show twice without Hide would add it a second time.
        MyInputManager.instance.OnChangeInput += Updateinput;
    }

    private void Updateinput(InputType _type)
    {
        if (m_share == null)
        {
            m_share = transform.Find("share").gameObject;
        }

        if (_type == InputType.GAMEPAD)
        {
            m_share.SetActive(false);
        }
        else
        {
            m_share.SetActive(true);
        }
    }

    public void Hide()
    {
        EventSystem.current.SetSelectedGameObject(null);
        MyInputManager.instance.OnChangeInput -= Updateinput;
    }

    void Update()
    {
        if (m_inputManager.currentInput != InputType.GAMEPAD) return;
        if (m_type != m_inputManager.currentMenu) return;

        UpdateExit();
        UpdateNavigation();
    }

    // выход назад
    private void UpdateExit()
    {
        // выход из этого меню
        if (Controller.GetButton(Controller.BUTTON_B))
        {
            // Closing is delegated to the parent LoadRoomGUI, and it is called on every frame B is
            // held.
            m_loadRoomGUI.HideShareRoom();
        }
    }

    // обработать движения по кнопкам
    private void UpdateNavigation()
    {
        m_currentSelectedObject = EventSystem.current.currentSelectedGameObject;

        // Only the vertical axis is used. Beyond -0.9 moves down the order description, share,
        // workshop terms; beyond 0.9 moves up.
        float v = Controller.GetAxis("Vertical");

        // описание
        if (m_currentSelectedObject == m_description)
        {
            // вниз - на кнопку публикации
            if (v < -0.9f)
            {
                StartCoroutine(NextButton(m_share));
            }
        }

        // кнопка публикации
        if (m_currentSelectedObject == m_share)
        {
            if (v > 0.9f)
            {
                StartCoroutine(NextButton(m_description));
            }

            if (v < -0.9f)
            {
                StartCoroutine(NextButton(m_workshop));
            }
        }

        // кнопка условий воркшопа
        if (m_currentSelectedObject == m_workshop)
        {
            if (v > 0.9f)
            {
                StartCoroutine(NextButton(m_share));
            }
        }
    }

    /// <summary>
    /// Waits 0.2 s, then selects only an active target. While the share button is hidden, a down
    /// push from the description therefore leaves the selection unchanged.
    /// </summary>
    private IEnumerator NextButton(GameObject _button)
    {
        yield return new WaitForSeconds(0.2f);

        if (_button.activeSelf)
        {
            EventSystem.current.SetSelectedGameObject(_button);
        }
    }
}
