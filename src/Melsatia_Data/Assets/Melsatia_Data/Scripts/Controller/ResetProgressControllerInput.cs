/*
 * Gamepad handling for the reset-progress confirmation. Show focuses the no button, and on every
 * frame B is held the Inspector-configured event is invoked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ResetProgressControllerInput : MonoBehaviour 
{
    [SerializeField]
    private UnityEvent  m_func;             // функция, которую нужно запустить
    private MainMenuGUI m_mainMenuGUI;

    void Start()
    { 
    }

    public void Show() 
    {
        EventSystem.current.SetSelectedGameObject(transform.Find("no").gameObject);
    }

    void Update()
    {
        if (Controller.GetButton(Controller.BUTTON_B))
        {
            m_func.Invoke();
        }
    }
}
