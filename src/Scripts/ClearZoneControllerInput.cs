/*
 * Gamepad control for the clear-zone panel. When the gamepad becomes active it selects the
 * "Clear_all" child, and the D-pad or left stick moves the selection up and down along each
 * button's Selectable navigation. B asks the parent BuildingGUI to hide the clear zones. Input is
 * read only while the current menu is CLEAR_ZONE and the gamepad is the current input, and the
 * input-change subscription lives only while the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClearZoneControllerInput : MonoBehaviour
{
    private float m_nextButtonOffset = 0.15f;
    private float m_nextButtonOffsetCurrent = 0.0f;
    private bool m_canNextButton = true;
    private bool m_buttonPressed = true;
    private BuildingGUI m_buildingGUI = null;

    private MenuType m_type = MenuType.CLEAR_ZONE;

    void Start()
    {
        m_buildingGUI = GetComponentInParent<BuildingGUI>();
    }

    void OnEnable()
    {
        MyInputManager.instance.OnChangeInput += UpdateInput;
        // Starts latched, so a direction already held when the panel opens is ignored until it is
        // released.
        m_buttonPressed = true;
    }

    void OnDisable()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
            Show();
        else
            EventSystem.current.SetSelectedGameObject(null);
    }

    void Update()
    {
        if (MyInputManager.instance.currentInput != InputType.GAMEPAD) return;
        if (MyInputManager.instance.currentMenu != m_type) return;

        UpdateExit();
        UpdateDPad();
    }

    public void Show()
    {
        EventSystem.current.SetSelectedGameObject(transform.Find("Clear_all").gameObject);
    }

    private void UpdateExit()
    {
        // Checked every frame, so HideClearZones is called repeatedly while B is held.
        if (Controller.GetButton(Controller.BUTTON_B))
            m_buildingGUI.HideClearZones();
    }

    private void UpdateDPad()
    {
        float inputX = Controller.GetAxis("D-PadX");
        float inputY = Controller.GetAxis("D-PadY");
        float inputXstick = Controller.GetAxis(Controller.LEFT_STICK_X);
        float inputYstick = Controller.GetAxis(Controller.LEFT_STICK_Y);

        // All four axes inside ±0.85 count as released and clear the latch; any axis beyond that
        // makes one move per push.
        if (inputX >= -0.85f && inputX <= 0.85f && inputY >= -0.85f && inputY <= 0.85f && inputXstick >= -0.85f && inputXstick <= 0.85f && inputYstick >= -0.85f && inputYstick <= 0.85f)
        {
            m_canNextButton = true;
            m_buttonPressed = false;
            return;
        }
        if (m_buttonPressed) return;
        m_buttonPressed = true;
        GameObject currButton = EventSystem.current.currentSelectedGameObject;

        // Up and down are tested separately, so mixed input such as D-pad up with stick down can
        // move twice in one frame.
        if (inputY > .0f || inputYstick > .0f)
        {
            if (currButton.GetComponent<Selectable>().navigation.selectOnUp != null)
                NextButton(currButton.GetComponent<Selectable>().navigation.selectOnUp.gameObject, false);
            m_canNextButton = false;
        }
        if (inputY < .0f || inputYstick < .0f)
        {
            if (currButton.GetComponent<Selectable>().navigation.selectOnDown != null)
                NextButton(currButton.GetComponent<Selectable>().navigation.selectOnDown.gameObject, true);
            m_canNextButton = false;
        }
    }

    /// <summary>
    /// Skips inactive targets by following the same navigation direction recursively until an
    /// active object is found.
    /// </summary>
    private void NextButton(GameObject _button, bool _isDown)
    {
        if (_button.activeSelf)
            EventSystem.current.SetSelectedGameObject(_button);
        else
        {
            if (_isDown)
                NextButton(_button.GetComponent<Selectable>().navigation.selectOnDown.gameObject, _isDown);
            else
                NextButton(_button.GetComponent<Selectable>().navigation.selectOnUp.gameObject, _isDown);
        }
    }
}
