/*
 * Writes the localized "t_armoryTutorial_5" string into this object's UI Text on start and again
 * each time the language-change event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmoryTutorialMsg5 : MonoBehaviour 
{
	//---------------------------------------------------------------------------------

	void Start () 
	{
		Localization.Instance.OnChangeLang += UpdateText;
		UpdateText();
	}

	//---------------------------------------------------------------------------------

	public void OnDestroy()
	{
		// Removes the handler so the shared event stops calling into this destroyed component.
		Localization.Instance.OnChangeLang -= UpdateText;
	}

	
	//---------------------------------------------------------------------------------

	private void UpdateText()
	{
		GetComponent<Text>().text = Localization.GetText( "t_armoryTutorial_5", Language.NULL );
	}
}
