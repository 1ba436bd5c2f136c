/*
 * Closes the save-room menu with the gamepad B button. On each frame with gamepad input and SAVE
 * as the current menu, B hides the menu and reselects the pause menu's save_room entry.
 */
using UnityEngine;

public class SaveRoomControllerInput : MonoBehaviour 
{
    private MyInputManager      m_inputManager;                                 // менеджер ввода
    private MenuType            m_type                      = MenuType.SAVE;    // тип меню
    // Use this for initialization
    void Start()
    {
        m_inputManager = MyInputManager.instance;
    }

    void Update()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (m_type != m_inputManager.currentMenu) return;

        UpdateExit();
    }

    // выход назад
    private void UpdateExit()
    {
        if (Controller.GetButton(Controller.BUTTON_B))
        {
            Game.instance.pauseMenu.HideSaveRoomMenu();
            Game.instance.pauseMenu.SetSelectedElement("save_room");
        }
    }
}
