using UnityEngine;

public class SaveGameBeforeQuit : MonoBehaviour {
  Game m_game;
	// Use this for initialization
	void Start () {
    // Requires a Game component on the same GameObject.
    m_game = gameObject.GetComponent<Game>();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}




	void OnApplicationQuit()
  {
    // Saves the start counter when the application quits.
    PlayerPrefs.SetInt("countStarts", m_game.countStarts);
    PlayerPrefs.Save();
  }

}
