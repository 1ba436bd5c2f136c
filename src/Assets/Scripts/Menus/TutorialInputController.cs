/*
 * Adapts the tutorial overlay to the current input. For the gamepad it shows the "buttonA" prompts
 * instead of the mouse "button" prompts on the numbered child pages. For some stages it sets the
 * EventSystem selection or shows a D-pad hint. It subscribes to input and menu changes in Start.
 * TutorialComplited unsubscribes, and OnDestroy calls it as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialInputController : MonoBehaviour {

    private MenuType m_type = MenuType.TUTORIAL;
    /// <summary>
    /// -1 means no stage has been set yet. SetTutorialStage never stores a negative value, and its
    /// switch has no case for -1, so replaying -1 does nothing.
    /// </summary>
    private int m_currentStage = -1;

    void Start()
    {
        MyInputManager.instance.OnChangeInput += UpdateInput;
        MyInputManager.instance.OnChangeMenu += UpdateMenu;
        ChangeButton();

    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        TutorialComplited();
    }

    private void UpdateInput(InputType _type)
    {
        if (_type == InputType.GAMEPAD)
        {
            // Clears the selection first, so a stage with no selection case leaves nothing
            // selected.
            EventSystem.current.SetSelectedGameObject(null);
            SetTutorialStage(m_currentStage);
        }

        ChangeButton();
    }

    private void ChangeButton()
    {
        // Pages "2", "3" and "4" only toggle buttonA. Pages "1" and "6" swap buttonA with the
        // mouse button.
        if (MyInputManager.instance.currentInput == InputType.GAMEPAD)
        {
            transform.Find("2").Find("msg").Find("buttonA").gameObject.SetActive(true);
            transform.Find("3").Find("msg").Find("buttonA").gameObject.SetActive(true);
            transform.Find("4").Find("msg").Find("buttonA").gameObject.SetActive(true);
            transform.Find("1").Find("msg").Find("buttonA").gameObject.SetActive(true);
            transform.Find("1").Find("msg").Find("button").gameObject.SetActive(false);
            transform.Find("6").Find("msg").Find("buttonA").gameObject.SetActive(true);
            transform.Find("6").Find("msg").Find("button").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("2").Find("msg").Find("buttonA").gameObject.SetActive(false);
            transform.Find("3").Find("msg").Find("buttonA").gameObject.SetActive(false);
            transform.Find("4").Find("msg").Find("buttonA").gameObject.SetActive(false);
            transform.Find("1").Find("msg").Find("buttonA").gameObject.SetActive(false);
            transform.Find("1").Find("msg").Find("button").gameObject.SetActive(true);
            transform.Find("6").Find("msg").Find("buttonA").gameObject.SetActive(false);
            transform.Find("6").Find("msg").Find("button").gameObject.SetActive(true);
        }
    }

    private void UpdateMenu(MenuType _type)
    {
        if (_type == MenuType.TUTORIAL)
        {
            SetTutorialStage(m_currentStage);
        }
    }

    /// <summary>
    /// Removing a handler that is not subscribed has no effect on a C# event, so calling this more
    /// than once causes no error.
    /// </summary>
    public void TutorialComplited()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
        MyInputManager.instance.OnChangeMenu -= UpdateMenu;
    }

    public void SetTutorialStage(int _stage)
    {
        if (_stage >= 0)
        {
            m_currentStage = _stage;
        }

        // The stage is stored before the switch. Stages with no case, such as 3, 6 and 8, are
        // stored but cause no action. Stages 1 and 2 both select the b_mine button under
        // BuildingGUI's "lab/explosives".
        switch (_stage)
        {
            case 0: EventSystem.current.SetSelectedGameObject(transform.Find("1").Find("msg").Find("buttonA").gameObject);
                break;
            case 1: EventSystem.current.SetSelectedGameObject(
                        BuildingGUI.instance.transform.Find("lab/explosives").Find("b_mine").gameObject);
                break;
            case 2: EventSystem.current.SetSelectedGameObject(
                        BuildingGUI.instance.transform.Find("lab/explosives").Find("b_mine").gameObject);
                break;
            case 4: ControllerMouse.instance.IconShow(false);
                break;
            case 5: DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Left, true);
                break;
            case 7: EventSystem.current.SetSelectedGameObject(transform.Find("6").Find("msg").Find("buttonA").gameObject);
                break;
            case 9: DPadIcon.instance.Show(DPadIcon.DpadType.MENUS, DPadIcon.DpadButton.Top, true);
                break;
        }
    }
}
