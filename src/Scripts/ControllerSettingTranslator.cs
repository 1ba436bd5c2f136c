/*
 * Translates every Text under this object, using each Text's object name as the localization key
 * and upper-casing the result; it runs at Start and again on each language change.
 */
using UnityEngine;

public class ControllerSettingTranslator : MonoBehaviour {
	
	private UnityEngine.UI.Text[] m_texts = null;
	
	// Use this for initialization
	void Start () {
		Localization.Instance.OnChangeLang += UpdateText;
		
		// Passing true includes inactive children, so hidden texts are translated too.
		m_texts = transform.GetComponentsInChildren<UnityEngine.UI.Text>(true);
		
		UpdateText();
	}
	
	private void OnDestroy()
	{
		Localization.Instance.OnChangeLang -= UpdateText;
	}
	
	private void UpdateText()
	{
		for(int iText = 0; iText < m_texts.Length; iText ++)
		{
            if (m_texts[iText].name == "back")
            {
                m_texts[iText].text = Localization.GetText("t_back", Localization.currentLanguage).ToUpper();
            }
			else if (m_texts[iText].name == "-" || m_texts[iText].name == "/" || m_texts[iText].name == "...")
			{
				// Texts named "-", "/" or "..." keep their own symbols.
				continue;
			}
			else
			{
				m_texts[iText].text = Localization.GetText(m_texts[iText].name, Localization.currentLanguage).ToUpper();
			}
		}
	}
}
