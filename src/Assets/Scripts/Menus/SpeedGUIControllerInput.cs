/*
 * Gamepad control of the game-speed panel while the speed menu is current. The bumpers step
 * through the buttons in m_buttons, button 3 toggles between pause and play, and each D-pad
 * direction jumps straight to one fixed speed. Each path calls SpeedGameGUI's click handlers and
 * then moves the EventSystem selection to the matching button so the highlight follows. The bumper
 * index is read again from SpeedGameGUI.gameSpeed before each step and when gamepad input resumes,
 * so speed changes made with the mouse are picked up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpeedGUIControllerInput : MonoBehaviour {

    private MenuType m_type = MenuType.SPEED;

    private MyInputManager m_inputManager;

    private SpeedGameGUI m_speedGUI;
    private float m_currentChangeSpeedOffset;
    private float m_changeSpeedOffset = 0.15f;

    /// <summary>
    /// The list index must match the int value of gameSpeed, and the names must be "button0" to
    /// "button3" for the dispatch switch. The D-pad path uses indices 0 to 3 directly.
    /// </summary>
    [SerializeField] private List<Button> m_buttons = new List<Button>();
    private int m_currentSpeedIndex = 2;

    [SerializeField] private Button m_playButton;
    [SerializeField] private Button m_stopButton;

    /// <summary>
    /// Press latches: each action fires once per press and is re-armed only after release.
    /// </summary>
    private bool m_isPauseButtonPessed;
    private bool m_isDpadPressed;
    private bool m_isBumperPressed;

	void Start () {
        m_inputManager = MyInputManager.instance;
        m_speedGUI = GetComponent<SpeedGameGUI>();
        // Subscribed here and removed in OnDestroy.
        MyInputManager.instance.OnChangeInput += UpdateInput;
    }
	
	void Update () {
        if (m_inputManager.currentInput != InputType.GAMEPAD) return;
        if (m_type != m_inputManager.currentMenu) return;
        UpdateSpeed();
        UpdatePauseGame();
        UpdateSpeedByDPad();
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            m_currentSpeedIndex = (int)SpeedGameGUI.gameSpeed;
        }
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private void UpdatePauseGame()
    {
        // Edge-triggered: a held button toggles pause only once.
        if (Controller.GetButton(3))
        {
            if (!m_isPauseButtonPessed)
            {
                m_isPauseButtonPessed = true;

                if (SpeedGameGUI.isPaused)
                {
                    m_speedGUI.ButtonPlayClick();
                }
                else
                {
                    m_speedGUI.ButtonPauseClick();
                }
            }
        }
        else
        {
            m_isPauseButtonPessed = false;
        }
    }

    private void UpdateSpeed()
    {
        bool isLeftBumperPressed = Controller.GetButton(4);
        bool isRightBumperPressed = Controller.GetButton(5);

        if (!isLeftBumperPressed && !isRightBumperPressed)
        { 
            m_isBumperPressed = false; 
            return;
        }
        if (m_isBumperPressed) return;

        m_isBumperPressed = true;

        m_currentChangeSpeedOffset = 0;
        // Starts from the speed currently in effect rather than the last index this script chose.
        m_currentSpeedIndex = (int)SpeedGameGUI.gameSpeed;

        int nextIndex = -1;
        if (isLeftBumperPressed)
        {
            nextIndex = m_currentSpeedIndex - 1;
        }
        // If both bumpers are held, this assignment comes second, so the right bumper wins.
        if (isRightBumperPressed)
        {
            nextIndex = m_currentSpeedIndex + 1;
        }

        // Out-of-range steps do nothing. For example, at speed 0 the left bumper gives -1 and the
        // method returns with nothing changed. The same happens at the last index with the right
        // bumper.
        if (nextIndex < 0)
        {
            nextIndex = 0;
            return;
        }
        else
        {
            if (nextIndex >= m_buttons.Count)
            {
                nextIndex = m_buttons.Count - 1;
                return;
            }
        }

        // Dispatch by button name. A name outside these cases skips the click but still moves the
        // selection.
        switch (m_buttons[nextIndex].name)
        {
            case "button0": m_speedGUI.ButtonClick0();
                break;
            case "button1": m_speedGUI.ButtonClick1();
                break;
            case "button2": m_speedGUI.ButtonClick2();
                break;
            case "button3": m_speedGUI.ButtonClick3();
                break;
        }

        m_currentSpeedIndex = nextIndex;

        EventSystem.current.SetSelectedGameObject(m_buttons[m_currentSpeedIndex].gameObject);
    }

    private void UpdateSpeedByDPad()
    {
        float h = Controller.GetAxis("D-PadX");
        float v = Controller.GetAxis("D-PadY");
        // Latch: the D-pad acts once per press and is re-armed only when both axes read 0.
        if (h == 0 && v == 0)
        {
            m_isDpadPressed = false;
            return;
        }
        if (m_isDpadPressed) return;
        m_isDpadPressed = true;
        // Right maps to speed 2, left to 0, up to 1 and down to 3. On a diagonal, two of these
        // blocks run in the same frame, and the vertical click is applied last.
        if (h > 0)
        {
            m_speedGUI.ButtonClick2();
            DPadIcon.instance.Show(DPadIcon.DpadType.SPEED, DPadIcon.DpadButton.Right);
            EventSystem.current.SetSelectedGameObject(m_buttons[2].gameObject);
        }
        if (h < 0)
        {
            m_speedGUI.ButtonClick0();
            DPadIcon.instance.Show(DPadIcon.DpadType.SPEED, DPadIcon.DpadButton.Left);
            EventSystem.current.SetSelectedGameObject(m_buttons[0].gameObject);
        }
        if (v > 0)
        {
            m_speedGUI.ButtonClick1();
            DPadIcon.instance.Show(DPadIcon.DpadType.SPEED, DPadIcon.DpadButton.Top);
            EventSystem.current.SetSelectedGameObject(m_buttons[1].gameObject);
        }
        if (v < 0)
        {
            m_speedGUI.ButtonClick3();
            DPadIcon.instance.Show(DPadIcon.DpadType.SPEED, DPadIcon.DpadButton.Buttom);
            EventSystem.current.SetSelectedGameObject(m_buttons[3].gameObject);
        }
    }
}
