/*
 * Closes the main menu's authors panel when controller button B is pressed while it is shown, then
 * selects the Button child for controller navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class AuthorControllerInput : MonoBehaviour {

    private MainMenuGUI m_mainMenuGUI = null;

	void Start ()
    {
        m_mainMenuGUI = GameObject.Find("Canvas").GetComponent<MainMenuGUI>();
    }
	
    public void Show()
    {

    }

	void Update ()
    {
		if (m_mainMenuGUI.isAuthorShow && Controller.GetButton(Controller.BUTTON_B))
        {
            m_mainMenuGUI.AutorsShow(false);
            EventSystem.current.SetSelectedGameObject(transform.Find("Button").gameObject);
        }
	}
}
