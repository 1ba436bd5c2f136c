/*
 * Provides an on-screen keyboard that types into m_inputField, shown only while gamepad input is
 * active in the SAVE or SHARE menus. Start and UpdateInput call Show, which either snaps the
 * keyboard in or out or sets flags that UpdateFade plays out frame by frame through SetAlpha. Key
 * buttons reach it through the static instance, calling Print, BackSpace and SetCaps. SetCaps
 * raises OnChangeCaps so each key can relabel itself. UpdateController moves the selection itself
 * with stick or D-pad input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualKeyboard : MonoBehaviour
{
    [SerializeField]
    private InputField m_inputField;
    [SerializeField]
    GameObject m_firstKey;
    bool m_isCaps = false;

    /// <summary>
    /// Set from Start, OnEnable and Show(true), so the most recently shown or enabled keyboard is
    /// the one keys talk to.
    /// </summary>
    static VirtualKeyboard m_instance = null;

    bool m_isShowing = false;
    bool m_isHiding = false;
    float m_currentAlpha = 0;
    /// <summary>
    /// Alpha changes by this amount per frame, so a full fade takes about 20 frames.
    /// </summary>
    float m_fadeSpeed = 0.05f;

    /// <summary>
    /// Latches after one move, so holding the stick moves the selection only once until the stick
    /// returns to the dead zone.
    /// </summary>
    bool m_isButtonPressed = false;

    public delegate void d_OnChangeCaps(bool _isCaps);
    public event d_OnChangeCaps OnChangeCaps;

    void Start()
    {
        m_instance = this;
        MyInputManager.instance.OnChangeInput += UpdateInput;
        // At startup the keyboard snaps to its state with no fade.
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            Show(true, true);
        }
        else
        {
            Show(false, true);
        }

        ChangeNavigation();
    }

    /// <summary>
    /// Mode.None stops the EventSystem from moving the selection on its own. The selectOn targets
    /// stay stored in each button's Navigation, and UpdateController reads them.
    /// </summary>
    void ChangeNavigation()
    {
        Navigation nav = new Navigation();
        Button[] butt = gameObject.GetComponentsInChildren<Button>();
        foreach (Button bb in butt)
        {
            if ((bb) != null)
            {
                nav = bb.navigation;
                nav.mode = Navigation.Mode.None;
                bb.navigation = nav;
            }
        }
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    public static VirtualKeyboard instance
    {
        get { return m_instance; }
    }

    void OnEnable()
    {
        EventSystem.current.SetSelectedGameObject(m_firstKey);
        m_instance = this;
    }

    /// <summary>
    /// Ignores input changes outside the SAVE and SHARE menus or while the parent panel is
    /// inactive. Otherwise a gamepad fades the keyboard in and other input fades it out.
    /// </summary>
    void UpdateInput(InputType _type)
    {
        if (MyInputManager.instance.currentMenu != MenuType.SAVE && MyInputManager.instance.currentMenu != MenuType.SHARE)
        {
            return;
        }

        if (!transform.parent.gameObject.activeSelf)
        {
            return;
        }

        if (_type == InputType.GAMEPAD)
        {
            Show(true, false);
        }
        else
        {
            Show(false, false);
        }
    }

    /// <summary>
    /// _fast applies the final state at once. Otherwise only a fade flag is set, and a slow hide
    /// deactivates the object in UpdateFade when the fade ends.
    /// </summary>
    void Show(bool _val, bool _fast)
    {
        if (_val)
        {
            m_instance = this;
            gameObject.SetActive(true);
            if (_fast)
            {
                m_isShowing = false;
                m_isHiding = false;
                SetAlpha(1);
            }
            else
            {
                m_isShowing = true;
                m_isHiding = false;
            }
            EventSystem.current.SetSelectedGameObject(m_firstKey);
        }
        else
        {
            if (_fast)
            {
                m_isShowing = false;
                m_isHiding = false;
                gameObject.SetActive(false);
                SetAlpha(0);
            }
            else
            {
                m_isShowing = false;
                m_isHiding = true;
            }
        }
    }

    void Update()
    {
        UpdateFade();
        UpdateController();
    }

    void UpdateController()
    {
        if (MyInputManager.instance.currentMenu != MenuType.SAVE && MyInputManager.instance.currentMenu != MenuType.SHARE)
        {
            return;
        }

        float horizonal = Controller.GetAxis("Horizontal");
        float vertical = Controller.GetAxis("Vertical");
        // The D-pad is read only when the stick axis is exactly 0.
        if (horizonal == 0) horizonal = Controller.GetAxis("D-PadX");
        if (vertical == 0) vertical = Controller.GetAxis("D-PadY");

        // Inside ±0.85 counts as released and clears the latch. Moves need more than 0.9, so a
        // value such as 0.87 neither clears the latch nor moves.
        if (horizonal >= -0.85f && horizonal <= 0.85f && vertical >= -0.85f && vertical <= 0.85f)
        {
            m_isButtonPressed = false;
            return;
        }

        if (m_isButtonPressed)
        {
            return;
        }

        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null) return;
        Selectable nextSelect = null;

        print(gameObject.transform.parent.name);

        if (horizonal > 0.9f)
        {
            nextSelect = selected.GetComponent<Selectable>().navigation.selectOnRight;
        }
        if (horizonal < -0.9f)
        {
            nextSelect = selected.GetComponent<Selectable>().navigation.selectOnLeft;
        }
        // The vertical checks come after the horizontal ones, so on a diagonal the up or down
        // target wins.
        if (vertical > 0.9f)
        {
            nextSelect = selected.GetComponent<Selectable>().navigation.selectOnUp;
        }
        if (vertical < -0.9f)
        {
            nextSelect = selected.GetComponent<Selectable>().navigation.selectOnDown;
        }

        // Moves only to a target that exists and is interactable, and only then sets the latch.
        if (nextSelect != null && nextSelect.interactable)
        {
            EventSystem.current.SetSelectedGameObject(nextSelect.gameObject);
            m_isButtonPressed = true;
        }
    }

    /// <summary>
    /// Runs only while the object is active. When the hide fade reaches 0, it deactivates the
    /// keyboard, which also stops these updates.
    /// </summary>
    void UpdateFade()
    {
        if(m_isShowing)
        {
            m_currentAlpha += m_fadeSpeed;
            SetAlpha(m_currentAlpha);
            if(m_currentAlpha >= 1)
            {
                m_currentAlpha = 1;
                m_isShowing = false;
            }
        }

        if(m_isHiding)
        {
            m_currentAlpha -= m_fadeSpeed;
            SetAlpha(m_currentAlpha);
            if (m_currentAlpha <= 0)
            {
                m_currentAlpha = 0;
                m_isHiding = false;
                gameObject.SetActive(false);
            }
        }
    }

    void SetAlpha(float _alpha)
    {
        // Applies to every Image or Text under the keyboard. A child named "back" is capped at 0.2
        // alpha so it stays faint when fully shown.
        MaskableGraphic[] gObj = gameObject.GetComponentsInChildren<MaskableGraphic>();
        Color col = new Color();

        for (int i = 0; i < gObj.Length; i++)
        {
            col = gObj[i].color;
            col.a = _alpha;
            if(gObj[i].name == "back")
            {
                if (col.a > 0.2f) col.a = 0.2f;   
            }
            gObj[i].color = col;
        }
    }

    /// <summary>
    /// Appends the label's current text, so the character typed is whatever the key shows.
    /// </summary>
    public void ButtonClick(Text _text)
    {
        m_inputField.text += _text.text;
    }

    public void Print(string _str)
    {
        m_inputField.text += _str;
    }

    /// <summary>
    /// On an empty field nothing happens. Otherwise only the last character is removed.
    /// </summary>
    public void BackSpace()
    {
        if(m_inputField.text.Length > 0)
        {
            m_inputField.text = m_inputField.text.Substring(0, m_inputField.text.Length - 1);
        }
    }

    /// <summary>
    /// Raises OnChangeCaps so every subscribed key swaps its label.
    /// </summary>
    public void SetCaps(bool _val)
    {
        m_isCaps = _val;
        if (OnChangeCaps != null)
        {
            OnChangeCaps(m_isCaps);
        }
    }

    public bool isCaps
    {
        get { return m_isCaps; }
    }
}
