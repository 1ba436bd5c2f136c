/*
 * Shows a controller D-pad hint: four arrow images plus one of two sets of four item icons,
 * "speed" or "menus", with one direction lit and then faded out. Start registers the static
 * instance, caches the children, hides the object and subscribes to input changes, so Show must
 * come after Start. Show picks the icon set, greys the icons, lights the chosen one and, unless
 * told not to, sets m_needUpdateFade. Update then lowers alpha each frame until everything is
 * hidden again. StartFade begins that fade for a hint shown without it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
public class DPadIcon:MonoBehaviour
{
    [SerializeField]
    private DpadButton m_type = DpadButton.Left;


    public enum DpadButton
    {
        Top,
        Buttom,
        Left,
        Right
    }

    public enum DpadType
    {
        SPEED,
        MENUS
    }
    
    /// <summary>
    /// Does nothing while the keyboard is the current input. With _withoutFade the hint stays on
    /// screen until StartFade is called.
    /// </summary>
    public void Show(DpadType _type,DpadButton _button,bool _withoutFade=false)
    {
        if (MyInputManager.instance.currentInput == InputType.KEYBOARD)
        {
            return;
        }
        gameObject.SetActive(true);
        ShowDpad(true);
        HideAllIcons();
        // Full alpha is restored, so a Show during a running fade restarts it from opaque.
        ResetFade();
        SetDPadType(_type);
        // Icon indices follow the order Start adds them: 0 left, 1 right, 2 top, 3 bottom. The lit
        // icon therefore matches the arrow made visible.
        switch (_button)
        {
            case DpadButton.Left:
                m_currentButton = m_left;
                m_currentIcons[0].color = m_curColor;
                break;
            case DpadButton.Right:
                m_currentButton = m_right;
                m_currentIcons[1].color = m_curColor;
                break;
            case DpadButton.Top:
                m_currentButton = m_top;
                m_currentIcons[2].color = m_curColor;
                break;
            case DpadButton.Buttom:
                m_currentButton = m_bottom;
                m_currentIcons[3].color = m_curColor;
                break;
        }
        m_currentButton.SetActive(true);
        m_currentButtonImage = m_currentButton.GetComponent<Image>();
        if (!_withoutFade)
        {
            m_needUpdateFade = true;
        }
    }

    public void StartFade()
    {
        m_needUpdateFade = true;
    }

    /// <summary>
    /// Only one of the two icon containers stays active. m_currentIcons points at the list for that
    /// container, which the fade and highlight code then use.
    /// </summary>
    private void SetDPadType(DpadType _type)
    {
        transform.Find("icons").Find("menus").gameObject.SetActive(false);
        transform.Find("icons").Find("speed").gameObject.SetActive(false);
        switch (_type)
        {
            case DpadType.MENUS:
                transform.Find("icons").Find("menus").gameObject.SetActive(true);
                m_currentIcons = m_buttonIconsImageMenus;
                break;
            case DpadType.SPEED:
                transform.Find("icons").Find("speed").gameObject.SetActive(true);
                m_currentIcons = m_buttonIconsImageSpeed;
                break;
        }
    }

    /// <summary>
    /// Keeps the image's RGB and replaces only its alpha with the current fade value.
    /// </summary>
    private void SetColor(Image _img)
    {
        m_fadeTempColor = _img.color;
        m_fadeTempColor.a = m_fadeAlpha;
        _img.color = m_fadeTempColor;
    }

    /// <summary>
    /// Greys and activates every icon in the current set and hides all four arrows; Show then
    /// reactivates a single arrow.
    /// </summary>
    private void HideAllIcons()
    {
        for (int i = 0; i < m_currentIcons.Count; ++i)
        {
            m_currentIcons[i].color = m_defColor;
            m_currentIcons[i].gameObject.SetActive(true);
        }
        m_left.SetActive(false);
        m_right.SetActive(false);
        m_top.SetActive(false);
        m_bottom.SetActive(false);
    }

    public static DPadIcon instance
    {
        get
        {
            return m_instance;
        }
    }

    private List<Image> m_buttonIconsImageSpeed = new List< Image>();
    private List<Image> m_buttonIconsImageMenus = new List<Image>();
    private static DPadIcon m_instance=null;

    private GameObject m_left;
    private GameObject m_right;
    private GameObject m_top;
    private GameObject m_bottom;
    private GameObject m_currentButton;
    private Image m_currentButtonImage;

    private List<Image> m_currentIcons;

    private Color m_curColor=new Color(1f,1f,1f,1f);
    private Color m_defColor = new Color(0.4f, 0.4f, 0.4f, 1f);

    /// <summary>
    /// The instance property returns null until this runs, and the object stays hidden until the
    /// next Show.
    /// </summary>
    void Start()
    {
        m_instance = this;
        m_left = transform.Find("left").gameObject;
        m_right = transform.Find("right").gameObject;
        m_top = transform.Find("top").gameObject;
        m_bottom = transform.Find("bottom").gameObject;
        gameObject.SetActive(false);

        m_buttonIconsImageSpeed.Add(transform.Find("icons").Find("speed").Find("itemLeft").GetComponent<Image>());
        m_buttonIconsImageSpeed.Add(transform.Find("icons").Find("speed").Find("itemRight").GetComponent<Image>());
        m_buttonIconsImageSpeed.Add(transform.Find("icons").Find("speed").Find("itemTop").GetComponent<Image>());
        m_buttonIconsImageSpeed.Add(transform.Find("icons").Find("speed").Find("itemBottom").GetComponent<Image>());
        m_buttonIconsImageMenus.Add(transform.Find("icons").Find("menus").Find("itemLeft").GetComponent<Image>());
        m_buttonIconsImageMenus.Add(transform.Find("icons").Find("menus").Find("itemRight").GetComponent<Image>());
        m_buttonIconsImageMenus.Add(transform.Find("icons").Find("menus").Find("itemTop").GetComponent<Image>());
        m_buttonIconsImageMenus.Add(transform.Find("icons").Find("menus").Find("itemBottom").GetComponent<Image>());
        m_currentIcons = m_buttonIconsImageSpeed;
        MyInputManager.instance.OnChangeInput += UpdateInput;
    }

    /// <summary>
    /// Only at tutorial steps 5 and 9 does the hint follow the input device: shown for a gamepad,
    /// hidden otherwise. GameControllerInput ties these steps to D-pad left and up.
    /// </summary>
    private void UpdateInput(InputType _type)
    {
        if (MyInputManager.instance.currentMenu == MenuType.TUTORIAL)
        {
            if (GameSave.GetTutorialProgress() == 5 || GameSave.GetTutorialProgress() == 9)
            {
                if (_type == InputType.GAMEPAD)
                {
                    ShowDpad(true);
                }
                else
                {
                    ShowDpad(false);
                }
            }
        }
    }

    private void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private bool m_needUpdateFade=false;
    /// <summary>
    /// Alpha drops by this much per frame, not per second, so fade length depends on frame rate.
    /// Going from 1 down to 0.05 takes about 48 frames.
    /// </summary>
    private float m_fadeSpeed = 0.02f;
    private float m_fadeAlpha=1f;
    private Color m_fadeTempColor = Color.white;


    void Update()
    {
        UpdateFade();
    }

    /// <summary>
    /// At the end alpha is set back to 1 before the images are deactivated, so the next Show starts
    /// opaque.
    /// </summary>
    private void UpdateFade()
    {
        if (m_needUpdateFade)
        {
            m_fadeAlpha -=m_fadeSpeed;
            SetColor(m_currentButtonImage);
            for (int i = 0; i < m_currentIcons.Count; ++i)
            {
                SetColor(m_currentIcons[i]);
            }
            if (m_fadeAlpha <= 0.05f)
            {
                m_fadeAlpha = 1f;
                SetColor(m_currentButtonImage);
                for (int i = 0; i < m_currentIcons.Count; ++i)
                {
                    SetColor(m_currentIcons[i]);
                    m_currentIcons[i].gameObject.SetActive(false);
                }
                m_currentButton.SetActive(false);
                m_needUpdateFade = false;
            }
        }
    }

    /// <summary>
    /// The four arrows and the icons container are switched together.
    /// </summary>
    private void ShowDpad(bool _val)
    {
        transform.Find("left").gameObject.SetActive(_val);
        transform.Find("right").gameObject.SetActive(_val);
        transform.Find("top").gameObject.SetActive(_val);
        transform.Find("bottom").gameObject.SetActive(_val);
        transform.Find("icons").gameObject.SetActive(_val);
    }

    private void ResetFade()
    {
        m_fadeAlpha = 1f;
    }
}
