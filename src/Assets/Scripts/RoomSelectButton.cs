/*
 * Shows one saved room file as a list entry. Init stores the path and displays the file name
 * without its extension. OnClick passes the path and name to the load-room GUI, reached through
 * the Canvas's PauseMenu, then colors this button orange. One static selected button is shared by
 * all entries, and ResetSelectedButton clears it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RoomSelectButton : MonoBehaviour
{
	private Button	m_button;
	private string	m_path;

	private Text 	m_text;

	LoadRoomControllerInput 	m_loadRoomControllerInput;


	static Button m_selectedButton = null;
	Color m_selectedColor = new Color(1, 0.51764705882f, 0);
	Color m_nomalColor = new Color(0.16862745098f, 0.16862745098f, 0.16862745098f,1);

	public static Button	currentSelectedButton {	get {return m_selectedButton;} }
	public void			Init(string text)
	{
		m_button = GetComponent<Button>();
		m_path = text;
		m_text = transform.Find("text").GetComponent<Text>();
		m_text.text = Path.GetFileNameWithoutExtension(m_path);
		m_loadRoomControllerInput = GetComponentInParent<LoadRoomControllerInput>();
        
	}

	void			Update()
	{
	}

	public void		Reset()
	{
		
		m_button.interactable = true;
		m_button.OnPointerExit(null);
		
	}

	public void OnClick()
	{
		LoadRoomGUI _loadRoomGUI = GameObject.Find("Canvas").GetComponent<PauseMenu>().GetLoadRoomGUI();
		_loadRoomGUI.SelectRoom ( m_path, m_text.text);


		ColorBlock _cb = new ColorBlock();

		// The previous entry gets a black normal color and gray highlight; on the first click
		// nothing is selected yet, so this is skipped.
		if (m_selectedButton != null)
		{
			_cb = m_selectedButton.colors;
			_cb.normalColor = Color.black;
			_cb.highlightedColor = m_nomalColor;
			m_selectedButton.colors = _cb;
		}

		_cb = m_button.colors;
		_cb.normalColor = m_selectedColor;
		_cb.highlightedColor = m_selectedColor;
		m_button.colors = _cb;
		EventSystem.current.SetSelectedGameObject(gameObject);
		m_selectedButton = m_button;

	}

	public static void ResetSelectedButton()
	{
		m_selectedButton = null;
	}
}
