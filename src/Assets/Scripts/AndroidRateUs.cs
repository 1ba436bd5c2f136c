/*
 * Runs a rating prompt panel. On start it fills three child labels with localized strings.
 * RateHappyRoom opens the store page, records the prompt as handled and destroys the panel. Hide
 * leaves removal to the animator's "hide" trigger, while HideNow destroys the object at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidRateUs : MonoBehaviour 
{
	//-----------------------------------------------------------------------------------
	// Use this for initialization
	void Start () 
	{
		transform.Find( "bg2/Text" ).GetComponent<Text>().text = Localization.GetText( "t_enjoy_happyroom", Language.NULL );
		transform.Find( "bg2/Button/Text" ).GetComponent<Text>().text = Localization.GetText( "t_rate_it_on_google_play", Language.NULL );
		transform.Find( "bg2/Button2/Text" ).GetComponent<Text>().text = Localization.GetText( "t_mb_later", Language.NULL );
	}

	//-----------------------------------------------------------------------------------
	// Update is called once per frame
	void Update () 
	{
		
	}

	//-----------------------------------------------------------------------------------
	public void RateHappyRoom() 
	{
		Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.roomgame" );

		// Stores 3 in the saved rating field before the panel goes; the destroy right after means
		// no fade-out animation plays.
		GameSave.gameData.m_appRatingShown = 3;

		HideNow();
	}

	//-----------------------------------------------------------------------------------

	public void Hide()
	{
		GetComponent<Animator>().SetTrigger( "hide" );
	}

	//-----------------------------------------------------------------------------------

	public void HideNow()
	{
		Destroy( gameObject );
	}

}
