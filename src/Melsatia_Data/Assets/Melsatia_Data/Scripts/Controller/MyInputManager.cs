using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton kept across scene loads. It tracks gamepad versus keyboard and mouse, holds the
/// current menu, and raises events for both.
/// </summary>
public class MyInputManager : MonoBehaviour
{
    #region INSTANCE
    private static MyInputManager   m_instance; // экземпляр MyInputManager

    public static bool isAvailable 
    { 
        get 
        { 
            if (m_instance == null) 
                return false; 
            return true; 
        } 
    } // доступен ли MyInputManager

    public static MyInputManager    instance 
    { 
        get { return m_instance; } 
    } // экземпляр MyInputManager
    #endregion

    #region VIBRATION
    /// <summary>
    /// Static, so every instance and every scene shares one setting.
    /// </summary>
    private static bool     _vibrationGamePadEnable = true; // включено ли вибрация геймпада
    private const string    VIBRATION_SAVE_NAME     = "vibrationGamePadEnable"; // имя для сохранения вибрации в реестре игрока

    public bool vibrationGamePadEnable
    {
        get 
        {
            return _vibrationGamePadEnable; 
        }
        set 
        { 
            _vibrationGamePadEnable = value; 

            int v = _vibrationGamePadEnable ? 1 : 0;
            // Each assignment is saved to PlayerPrefs as 1 or 0.
            PlayerPrefs.SetInt(VIBRATION_SAVE_NAME, v);

            // вибрация отключена
            if (!_vibrationGamePadEnable)
            {
                // остановить вибрацию
                SetVibrationGamePad(0, 0);
            }
        }
    } // включить вибрацию для Xbox

    #endregion

    private InputType       m_currentInput;                         // текущий тип ввода
    private bool            m_gamepadConnected      = false;         // подключен ли геймпад
    private MenuType        m_currentMenu;                           // текущее меню
    private MenuType        m_prevMenu;                             // предыдущее меню

    public  delegate        void d_OnChangeInput(InputType _type);  // делегат смены ввода
    public  event           d_OnChangeInput OnChangeInput;          // событие смены ввода

    public delegate         void d_OnChangeMenu(MenuType _type);    // делегат смены меню
    public event            d_OnChangeMenu OnChangeMenu;            // событие смены меню

    private string[] m_gamepades;

    /// <summary>
    /// Codes from Joystick1Button0 up to Joystick1Button18 are checked.
    /// </summary>
    private int             m_countJoystickKey          = 19;       // количество кнопок геймпада для проверки

    private Vector3         m_prevMousePos              = new Vector3(); // предыдущее положение мыши

    void Start()
    {
        // A second copy is destroyed after the check below, so only the first instance survives
        // scene loads. Until this Start runs, instance is null.
        DontDestroyOnLoad(this.gameObject);
        if (m_instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        m_instance = this;

        // Vibration defaults to on when nothing has been saved; any stored value above 0 means on.
        int v = PlayerPrefs.GetInt(VIBRATION_SAVE_NAME,1);
        _vibrationGamePadEnable = v > 0 ? true : false;
    }


    /// <summary>
    /// Определение текущего типа ввода:
    /// геймпад или клавиатура с мышью
    /// </summary>
    void Update()
    {
        // A non-empty name marks a connected pad. The pad is treated as disconnected once every
        // entry is empty, which includes an empty array.
        m_gamepades = Input.GetJoystickNames();

        for (int i = 0; i < m_gamepades.Length; i++)
        {
            if (m_gamepades[i] != string.Empty && !m_gamepadConnected)
            {
                m_gamepadConnected = true;
                ChangeInput(InputType.GAMEPAD);
                return;
            }
        }

        int countEmpty = 0;
        for (int i = 0; i < m_gamepades.Length; i++)
        {
            if (m_gamepades[i] == string.Empty)
            {
                countEmpty++;
            }
        }

        if (countEmpty == m_gamepades.Length && m_gamepadConnected)
        {
            ChangeInput(InputType.KEYBOARD);
            m_gamepadConnected = false;
            return;
        }

        // если сейчас ввод с клавиатуры
        if (m_currentInput == InputType.KEYBOARD)
        {
            // сохранить положение мыши
            m_prevMousePos = Input.mousePosition;

            // если нажата кнопка геймпада, то переключиться на геймпад
            for (int i = 0; i < m_countJoystickKey; i++)
            {
                if (Input.GetKey(KeyCode.Joystick1Button0 + i))
                {
                    ChangeInput(InputType.GAMEPAD);
                    return;
                }
            }

            // если отклонена любая ось геймпада, то переключиться на геймпад
            if (Controller.IsAnyAxisActive())
            {
                ChangeInput(InputType.GAMEPAD);
                return;
            }
        }

        // если сейчас ввод с геймпада
        if (m_currentInput == InputType.GAMEPAD)
        {
            // коды клавиш до первой кнопки геймпада

            int numButton = (int)KeyCode.Joystick1Button0;
            // если нажата клавиша клавиатуры, то перейти на клавиатуру
            for (int i = 0; i < numButton; i++)
            {
                if (Input.GetKey((KeyCode)i))
                {
                    // стрелки не учитываются
                    if (Input.GetKey(KeyCode.DownArrow) == false &&
                        Input.GetKey(KeyCode.RightArrow) == false &&
                        Input.GetKey(KeyCode.LeftArrow) == false &&
                        Input.GetKey(KeyCode.UpArrow) == false)
                    {
                        ChangeInput(InputType.KEYBOARD);
                        return;
                    }
                }
            }

            // если позиция мыши изменилась
            if (Input.mousePosition.x != m_prevMousePos.x || Input.mousePosition.y != m_prevMousePos.y)
            {
                ChangeInput(InputType.KEYBOARD);
                return;
            }
        }
    }

    public void SetVibrationGamePad(float leftMotor, float rightMotor) 
    { 

    } // вибрация геймпада (левый и правый моторы)
    /// <summary>
    /// Raises OnChangeMenu even when the menu has not changed.
    /// </summary>
    public void    ChangeMenu(MenuType _type)   
    {
        m_currentMenu = _type;
        // оповестить о смене меню
        if (OnChangeMenu != null) OnChangeMenu(m_currentMenu);
    }       

    private void ChangeInput(InputType _type)
    {      

    }

    public InputType currentInput 
    { 
        get
        {
            return InputType.KEYBOARD;
        }
    } // текущий тип ввода

    public MenuType currentMenu { get { return m_currentMenu; } } // текущее меню

}
