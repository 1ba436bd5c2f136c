/*
 * Gives the destroyer-mode stats panel its gamepad controls. Start switches the input manager to
 * DESTROYER_STAT, picks the controller or mouse exit button to match the current device and keeps
 * that choice updated through OnChangeInput. While DESTROYER_STAT is current, B removes the panel
 * through DestroyerModeRecords and sets the menu to SPEED.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DestroyerStatControllerInput:MonoBehaviour
{
    private MenuType m_type=MenuType.DESTROYER_STAT;
    private MenuType m_prevMenu = MenuType.INGAME;

    private GameObject m_exitButtonController;
    private GameObject m_exitButtonMouse;

    void Start()
    {
        m_prevMenu = MyInputManager.instance.currentMenu;
        MyInputManager.instance.ChangeMenu(MenuType.DESTROYER_STAT);
        m_exitButtonController = transform.Find("exitButtonController").gameObject;
        m_exitButtonMouse = transform.Find("exitButton").gameObject;
        SetExitButton();
        MyInputManager.instance.OnChangeInput += UpdateInput;
    }

    private void UpdateInput(InputType _type)
    {
        SetExitButton();
    }

    private void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    void Update()
    {
        if (m_type != MyInputManager.instance.currentMenu)
        {
            return;
        }
        if (Controller.GetButton(Controller.BUTTON_B))
        {
            // Unsubscribing here and again in OnDestroy is harmless, since removing a handler that
            // is no longer attached leaves a C# event unchanged.
            MyInputManager.instance.OnChangeInput -= UpdateInput;
            DestroyerModeRecords.instance.DestroyRecordGUI();
            MyInputManager.instance.ChangeMenu(MenuType.SPEED);
        }
    }

    private void SetExitButton()
    {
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
}
