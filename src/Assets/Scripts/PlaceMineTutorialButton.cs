using UnityEngine;

public class PlaceMineTutorialButton : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Advances the armory tutorial in hand mode and the second tutorial otherwise, saving progress
	/// before updating the GUI.
	/// </summary>
	public void ClickF()
	{
		if (GameMode.IsHandMode ())
		{
			GameSave.SetArmoryTutorialProgress (1);
			GameObject.Find ("Canvas").GetComponent<GUIManager> ().SetArmoryTutorialStage (1);
		}
		else
		{
			GameSave.SetTutorialProgress2 (1);
			GameObject.Find ("Canvas").GetComponent<GUIManager> ().SetTutorialStage2 (1);
		}
	}

	}
