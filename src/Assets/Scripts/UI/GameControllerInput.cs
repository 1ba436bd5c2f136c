/*
 * Drives in-game gamepad controls for building and playing; Update returns at once unless a
 * gamepad is the current input. Each frame it calls a fixed sequence of handlers, and each checks
 * MyInputManager.currentMenu itself, so one button can mean different things per menu. Timers
 * built from Time.deltaTime rate-limit Start, Back and stick sampling, and bool latches make B, X
 * and Y act once per press. m_isDeleteButtonPressed is shared: leaving weapon selection sets it,
 * and only a frame with B released in UpdateDeleteCurrentObject clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameControllerInput:MonoBehaviour
{
    private MenuType m_type=MenuType.INGAME;
    private MyInputManager m_inputManager;

    /// <summary>
    /// Seconds since the last pause toggle; Start is ignored until this exceeds 1 s.
    /// </summary>
    private float m_menuClickOffset = 1f;
    private float m_menuClickOffsetCurrent=0f;

    /// <summary>
    /// Back is accepted once the counter reaches 2 s. It starts at 1, so the first press works
    /// after 1 s. Entering play resets it to 1 and stopping resets it to 0, so the next Back waits
    /// 1 s or 2 s.
    /// </summary>
    private float m_changePlayModeOffset = 2f;
    private float m_changePlayModeOffsetCurrent = 1f;

    private float m_weaponSelectionOffset = 0.1f;
    private float m_weaponSelectionOffsetCurrent=0f;

    private float m_weaponDeleteWeaponOffset = 0.1f;
    private float m_weaponDeleteWeaponOffsetCurrent = 0f;

    private bool m_isDeleteButtonPressed=false;
    private bool m_rotateButtonClamb=false;
    private PlacementGrid m_placementGrid;

    /// <summary>
    /// UI selection saved when weapon selection begins and restored when it ends.
    /// </summary>
    private GameObject m_prevSelectedButton;

    private bool m_weaponWasChanged=false;
    


    void Start()
    {
        m_inputManager = MyInputManager.instance;
        m_placementGrid = Game.instance.placementGrid;
        EventSystem.current.SetSelectedGameObject(null);
    }

    void Update()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD)
        {
            return;
        }
        UpdateMenu();
        UpdateWeaponSelecting();
        UpdateSelectWeapon();
        UpdateExitFromSelectionWeapon();
        UpdateRotateWeapon();
        UpdateDPad();
        UpdateDPadTutor();
        UpdatePlayGame();
        UpdateDeleteCurrentObject();
    }

    public void WeaponWasCreated()
    {
        m_weaponDeleteWeaponOffsetCurrent = 0f;
    }

    /// <summary>
    /// Opening the pause menu also drops the object being placed and hides the cursor icon and
    /// weapon info.
    /// </summary>
    private void UpdateMenu()
    {
        if (m_type == MyInputManager.instance.currentMenu || MyInputManager.instance.currentMenu == MenuType.PAUSE
            || m_inputManager.currentMenu == MenuType.SELECTING_WEAPONS
            || m_inputManager.currentMenu == MenuType.SPEED || m_inputManager.currentMenu == MenuType.TUTORIAL)
        {
            m_menuClickOffsetCurrent += Time.deltaTime;
            if (m_menuClickOffsetCurrent <= m_menuClickOffset)
            {
                return;
            }
            if (Controller.GetButton(Controller.BUTTON_START))
            {
                // Only a toggle resets the timer, so holding Start flips the menu at most once per
                // second.
                m_menuClickOffsetCurrent = 0f;
                if (!Game.instance.pauseMenu.isShowing)
                {
                    Game.instance.pauseMenu.Show();
                    Game.instance.placementGrid.DeleteCurrObject();
                    ControllerMouse.instance.IconShow(false);
                    WeaponInfo.instance.Hide();
                }
                else
                {
                    EventSystem.current.SetSelectedGameObject(null);
                    Game.instance.pauseMenu.Hide();
                    // Checked after Hide, so it sees whichever menu is current once the pause menu
                    // is hidden.
                    if (MyInputManager.instance.currentMenu == MenuType.UPGRADE_CATEGORY)
                    {
                       ControllerMouse.instance.IconShow(true);
                    }
                }
            }
        }
    }

    private void UpdatePlayGame()
    {
        if (m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS && m_inputManager.currentMenu != MenuType.INGAME
            && m_inputManager.currentMenu != MenuType.SPEED && m_inputManager.currentMenu != MenuType.DESTROYER_STAT)
        {
            return;
        }
        m_changePlayModeOffsetCurrent += Time.deltaTime;
        if (m_changePlayModeOffsetCurrent >= m_changePlayModeOffset)
        {
            if (Controller.GetButton(Controller.BUTTON_BACK))
            {
                // Build state enters play; play or fatality state stops it.
                if (Game.state == "build")
                {
                    Game.instance.LoadGameScene();
                    m_changePlayModeOffsetCurrent = 1f;
                    WeaponInfo.instance.Hide();
                    ControllerMouse.instance.IconShow(false);
                }
                if (Game.state == "play" || Game.state == "fatality")
                {
                    Game.instance.StopPlay();
                    m_changePlayModeOffsetCurrent = 0f;
                }
            }
        }
    }

    /// <summary>
    /// No latch here: on each frame a D-pad axis is non-zero in these menus, the matching panel and
    /// hint are shown again. Right opens skins, left damage, up upgrades and down clear zones.
    /// </summary>
    private void UpdateDPad()
    {
        if (m_inputManager.currentMenu != MenuType.INGAME && m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS)
        {
            return;
        }
        float axisX=Controller.GetAxis("D-PadX");
        float axisY = Controller.GetAxis("D-PadY");
        if (axisX > 0)
        {
            SkinMenu.instance.Show();
            DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Right);
        }
        if (axisX < 0)
        {
            GUIManager.instance.ShowDamageGUI();
            DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Left);
        }
        if (axisY > 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            GUIManager.instance.ShowUpgradesGUI();
            DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Top);
        }
        if (axisY < 0)
        {
            BuildingGUI.instance.ShowClearZones();
            DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Buttom);
        }
    }

    /// <summary>
    /// The tutorial accepts only the direction its step points at: up at step 9, left at step 5.
    /// StartFade then fades the hint instead of showing a new one.
    /// </summary>
    private void UpdateDPadTutor()
    {
        if(m_inputManager.currentMenu != MenuType.TUTORIAL)
        {
            return;
        }
        float axisX=Controller.GetAxis("D-PadX");
        float axisY = Controller.GetAxis("D-PadY");
        if (GameSave.GetTutorialProgress() == 9 && axisY > 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            GUIManager.instance.ShowUpgradesGUI();
            DPadIcon.instance.StartFade();
        }
        if(GameSave.GetTutorialProgress() == 5 && axisX < 0)
        {
            GUIManager.instance.ShowDamageGUI();
            DPadIcon.instance.StartFade();
        }
    }

    private void UpdateDeleteCurrentObject()
    {
        if (m_inputManager.currentMenu != MenuType.INGAME && m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS)
        {
            return;
        }

        // Releasing B clears the latch, which also lets UpdateExitFromSelectionWeapon act again.
        if (!Controller.GetButton(Controller.BUTTON_B))
        {
            m_isDeleteButtonPressed = false;
        }
        // The held object is deleted once per press; in weapon selection the cursor icon is shown
        // again afterwards.
        if (Controller.GetButton(Controller.BUTTON_B) && m_placementGrid.IsCurrObjectExist()&& !m_isDeleteButtonPressed)
        {
            m_isDeleteButtonPressed = true;
            m_weaponDeleteWeaponOffsetCurrent = 0f;
            m_placementGrid.DeleteCurrObject();
            WeaponInfo.instance.Hide();
            if (m_inputManager.currentMenu == MenuType.SELECTING_WEAPONS)
            {
                ControllerMouse.instance.IconShow(true);
            }
        }
        // This branch does not check the latch, so DeleteObjectUnderMouse is called on every frame
        // B is held over an object.
        if (Controller.GetButton(Controller.BUTTON_B)  && m_placementGrid.IsObjectUnderMouseExist())
        {
            m_isDeleteButtonPressed = true;
            m_placementGrid.DeleteObjectUnderMouse();
        }
    }

    private void UpdateCreateObject()
    {
        if (Controller.GetButton(Controller.BUTTON_A))
        {

        }
    }

    private void UpdateWeaponSelecting()
    {
        if (m_inputManager.currentMenu != MenuType.INGAME&&m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS)
        {
            return;
        }
        // The stick is sampled at most every 0.1 s, and the counter resets at each sample whether
        // or not the stick moved.
        m_weaponSelectionOffsetCurrent += Time.deltaTime;
        if (m_weaponSelectionOffsetCurrent < m_weaponSelectionOffset)
        {
            return;
        }
        m_weaponSelectionOffsetCurrent = 0f;
        float axisX = Controller.GetAxis("Horizontal");
        float axisY = Controller.GetAxis("Vertical");
        if (axisX == 0 && axisY == 0)
        {
            return;
        }
        // Stick movement enters weapon selection only in build state, with nothing held, selection
        // not already active and the pause menu closed.
        if (Game.state == "build" && !m_placementGrid.IsCurrObjectExist()
            && m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS
            && !Game.instance.pauseMenu.isShowing)
        {
            m_inputManager.ChangeMenu(MenuType.SELECTING_WEAPONS);
            m_prevSelectedButton = EventSystem.current.currentSelectedGameObject;
            EventSystem.current.SetSelectedGameObject(null);
            ControllerMouse.instance.IconShow(true);
        }
    }

    private void UpdateSelectWeapon()
    {
        if (m_inputManager.currentMenu != MenuType.SELECTING_WEAPONS)
        {
            return;
        }
        // Y is edge-triggered: m_weaponWasChanged blocks repeats until Y is released.
        if(Controller.GetButton(Controller.BUTTON_Y))
        {
            if (!m_weaponWasChanged)
            {
                m_weaponWasChanged = true;
                Game.instance.placementGrid.ChangeSelectedWeapon();
                ControllerIcons.instance.HideIcon("top");
            }
        }
        else
        {
            m_weaponWasChanged = false;
        }
    }

    private void UpdateExitFromSelectionWeapon()
    {
        if (m_inputManager.currentMenu == MenuType.SELECTING_WEAPONS)
        {
            // Either bumper or any right-stick X movement leaves selection when nothing is held
            // and the shared latch is clear. Setting the latch then blocks this until
            // UpdateDeleteCurrentObject sees a frame with B up.
            if (Controller.GetButton(Controller.BUMPER_LEFT) || Controller.GetButton(Controller.BUMPER_RIGHT)||Controller.GetAxis("RightStickX")!=0)
            {
                if (!m_placementGrid.IsCurrObjectExist()&&!m_isDeleteButtonPressed)
                {
                    m_isDeleteButtonPressed = true;
                    m_inputManager.ChangeMenu(MenuType.INGAME);
                    m_placementGrid.ResetSelection();
                    m_placementGrid.HideSelectedWeapon();
                    m_placementGrid.ResetNextWeapon();
                    // Restores the UI selection saved when selection began.
                    EventSystem.current.SetSelectedGameObject(m_prevSelectedButton);
                    ControllerMouse.instance.IconShow(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Runs in every menu while a gamepad is active; X rotates the current object once per press.
    /// </summary>
    private void UpdateRotateWeapon()
    {
        if(Controller.GetButton(Controller.BUTTON_X))
        {
            if (!m_rotateButtonClamb)
            {
                m_placementGrid.ChangeCurrentObjectRotation();
            }
            m_rotateButtonClamb = true;
        }
        else
        {
            m_rotateButtonClamb = false;
        }
    }
}
