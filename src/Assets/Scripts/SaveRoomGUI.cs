/*
 * Drives the save-room panel. It saves the placement grid's objects under the typed name, stores a
 * screenshot under the same name, closes the pause menus and relabels its texts whenever the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveRoomGUI : MonoBehaviour
{
	private Text m_roomName;
	private InputField m_input;
	private Text m_tSaveRoom;
	private Text m_tSave;
	private Text m_tBack;

	//=============================================

	void Start()
	{
		// The room name is read from the InputField's child text; every lookup here uses fixed
		// child paths.
		m_roomName = transform.Find("room_info").Find("room_name").Find("text").GetComponent<Text>();

		m_input = transform.Find("room_info").Find("room_name").GetComponent<InputField>();

		m_tSaveRoom = transform.Find("caption").GetComponent<Text>();
		m_tSave = transform.Find("room_info").Find("save").Find("Text").GetComponent<Text>();
		m_tBack = transform.Find("back").Find("Text").GetComponent<Text>();

		UpdateText();
	}

	//=============================================

	void Update()
	{
	}

	//=============================================

	public void SaveRoom()
	{
		Debug.Log ("Saving room: " + m_roomName.text);

		PlacementGrid placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

		// The same typed name keys both the save and the screenshot, so the input is cleared only
		// after both are done.
		GameSave.SaveRoom ( m_roomName.text, placementGrid.GetObjects(), false );

		GameObject.Find("ScreenshotCamera").GetComponent<ScreenshotCamera>().SaveScreenshot(m_roomName.text);
		
		PauseMenu pauseMenu = GameObject.Find("Canvas").GetComponent<PauseMenu>();
		
		// The save submenu is hidden before the pause menu itself.
		pauseMenu.HideSaveRoomMenu();

		pauseMenu.Hide();

		m_input.text = string.Empty;
	}

	public void OnEnable()
	{
		// Subscribed only while enabled and removed in OnDisable, so a disabled panel is not
		// relabelled.
		Localization.Instance.OnChangeLang += UpdateText;
	}

	public void OnDisable()
	{
		Localization.Instance.OnChangeLang -= UpdateText;
	}

	private void UpdateText()
	{
		// Each label is looked up in the current language and then upper-cased.
		m_tSaveRoom.text	= Localization.GetText("save_room",Localization.currentLanguage).ToUpper();
		m_tSave.text		= Localization.GetText("t_save",Localization.currentLanguage).ToUpper();
		m_tBack.text		= Localization.GetText("t_back",Localization.currentLanguage).ToUpper();
	}
}
