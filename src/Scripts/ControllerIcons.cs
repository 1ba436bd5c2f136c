/*
 * Scene singleton that manages gamepad button hint icons on the UI canvas. Start registers the
 * instance and subscribes to input-device changes, so the top and bottom holder objects are shown
 * only while the gamepad is active. Init must be called to create those two holders under the
 * object named "Canvas"; until then, hiding and toggling are skipped. Icons are copies of the A,
 * B, X and Y prefabs assigned in the inspector, and each holder's first child is treated as its
 * current icon.
 */
using UnityEngine;


public class ControllerIcons : MonoBehaviour
{
    public const string ICON_POS_TOP = "top";
    public const string ICON_POS_BOTTOM = "bottom";

    private static ControllerIcons m_instance = null;
    [SerializeField] private GameObject m_buttonA;
    [SerializeField] private GameObject m_buttonB;
    [SerializeField] private GameObject m_buttonX;
    [SerializeField] private GameObject m_buttonY;

    private GameObject m_iconHandler = null;
    private GameObject m_controllerButtonTopHandler = null;
    private GameObject m_controllerButtonBottomHandler = null;
    private GameObject m_currentWeapon = null;

    private Vector3 m_position = new Vector3();
    private Vector3 m_positionOffset = new Vector3();

    void Start()
    {
        // The instance is set only in Start, so instance is null for callers that run earlier.
        m_instance = this;
        MyInputManager.instance.OnChangeInput += UpdateButton;
    }

    void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateButton;
    }

    private void UpdateButton(InputType _type)
    {
        bool active = false;
        // Holders that Init has not created yet are left alone.
        if (_type == InputType.GAMEPAD) active = true;
        if (m_controllerButtonBottomHandler != null) m_controllerButtonBottomHandler.SetActive(active);
        if (m_controllerButtonTopHandler != null) m_controllerButtonTopHandler.SetActive(active);
    }

    public void SetCurrentWeapon(GameObject _weapon)
    {
        m_currentWeapon = _weapon;
        if (_weapon != null)
        {
            
        }
    }

    public void Init()
    {
        // Each holder gets a RectTransform at unit scale and the canvas origin, so icons placed
        // under it follow canvas space.
        m_controllerButtonTopHandler = new GameObject();
        m_controllerButtonTopHandler.transform.SetParent(GameObject.Find("Canvas").transform);
        m_controllerButtonTopHandler.AddComponent<RectTransform>();
        m_controllerButtonTopHandler.GetComponent<RectTransform>().localScale = Vector3.one;
        m_controllerButtonTopHandler.transform.localPosition = Vector3.zero;

        m_controllerButtonBottomHandler = new GameObject();
        m_controllerButtonBottomHandler.transform.SetParent(GameObject.Find("Canvas").transform);
        m_controllerButtonBottomHandler.AddComponent<RectTransform>();
        m_controllerButtonBottomHandler.GetComponent<RectTransform>().localScale = Vector3.one;
        m_controllerButtonBottomHandler.transform.localPosition = Vector3.zero;
    }

    public void ShowIcon(int _button, string _pos, GameObject _anchorObject, Vector2 _offset)
    {
    }

    public void HideIcon(string _pos)
    {
        // Returns without action unless both holders exist; a position other than top or bottom is
        // ignored.
        if (m_controllerButtonTopHandler == null || m_controllerButtonBottomHandler == null) return;
        if (_pos == ICON_POS_TOP)
        {
            if (m_controllerButtonTopHandler.transform.childCount > 0)
                DestroyImmediate(m_controllerButtonTopHandler.transform.GetChild(0).gameObject);
        }
        else
        if (_pos == ICON_POS_BOTTOM)
        {
            if (m_controllerButtonBottomHandler.transform.childCount > 0)
                DestroyImmediate(m_controllerButtonBottomHandler.transform.GetChild(0).gameObject);
        }
    }

    public void HideAllIcons()
    {
        HideIcon(ICON_POS_TOP);
        HideIcon(ICON_POS_BOTTOM);
    }

    /// <summary>
    /// Creates a new copy of the matching face-button prefab and parks it off to the left at x -100
    /// until it is positioned.
    /// </summary>
    private GameObject GetIcon(int _button)
    {
        GameObject icon = null;

        switch (_button)
        {
            case Controller.BUTTON_A:
                icon = GameObject.Instantiate(m_buttonA);
                break;
            case Controller.BUTTON_B:
                icon = GameObject.Instantiate(m_buttonB);
                break;
            case Controller.BUTTON_X:
                icon = GameObject.Instantiate(m_buttonX);
                break;
            case Controller.BUTTON_Y:
                icon = GameObject.Instantiate(m_buttonY);
                break;
        }
        icon.transform.position = new Vector3(-100, 0);
        return icon;
    }

    public static ControllerIcons instance
    {
        get { return m_instance; }
    }
}
