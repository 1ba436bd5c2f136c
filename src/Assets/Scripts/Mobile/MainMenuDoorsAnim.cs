using UnityEngine;

public class MainMenuDoorsAnim : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void ShowAuthors()
    {
        // Throws if no object named "Canvas" exists or it has no MainMenuGUI.
        GameObject.Find("Canvas").GetComponent<MainMenuGUI>().GetAuthors().SetActive(true);
    }

    public void HideAuthors()
    {
        GameObject.Find("Canvas").GetComponent<MainMenuGUI>().GetAuthors().SetActive(false);
    }

}
