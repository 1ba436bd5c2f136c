/*
 * Lets the gamepad B button close the damage panel and swaps its exit button between a controller
 * and a mouse version as the input device changes. Show must run first: it finds both buttons,
 * restarts a 0.5 s delay and subscribes to input changes. Update acts only while the current menu
 * is DAMAGE.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DamageGUICotrollerInput:MonoBehaviour
{
    private MenuType m_type=MenuType.DAMAGE;

    private float m_exitOffset=0.1f;
    private GameObject m_exitButtonController;
    private GameObject m_exitButtonMouse;

    public void Show()
    {
        m_exitOffset = 0.5f;
        m_exitButtonController = transform.Find("b_hideController").gameObject;
        m_exitButtonMouse = transform.Find("b_hide").gameObject;
        SetExitButton();
        // Removing before adding keeps a single subscription when Show is called repeatedly.
        MyInputManager.instance.OnChangeInput -= UpdateInput;
        MyInputManager.instance.OnChangeInput += UpdateInput;
    }

    private void UpdateInput(InputType _type)
    {
        SetExitButton();
    }

    void Update()
    {
        if (m_type != MyInputManager.instance.currentMenu)
        {
            return;
        }
        // The countdown only runs while DAMAGE is current, because of the early return above.
        m_exitOffset -= Time.deltaTime;
        if (m_exitOffset >= 0)
        {
            return;
        }
        if (Controller.GetButton(Controller.BUTTON_B))
        {
            // Unsubscribed before hiding, so a later input change does not touch this panel's
            // buttons.
            MyInputManager.instance.OnChangeInput -= UpdateInput;
            GUIManager.instance.HideDamageGUI(true, false);
        }
    }

    private void OnDestroy()
    {
        MyInputManager.instance.OnChangeInput -= UpdateInput;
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
