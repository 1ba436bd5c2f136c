/*
 * Shows or hides a linked info object. Its text is looked up by the serialized id and refreshed at
 * start and on every language change. The object starts hidden, and the language handler is
 * unsubscribed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour
{
    [SerializeField]
    private GameObject m_infoObj = null;

    private Text m_text = null;

    [SerializeField]
    private string m_textID = string.Empty;


    void Start()
    {
        m_text = m_infoObj.GetComponentInChildren<Text>();
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText();

        Hide();
    }

    void UpdateText()
    {
        m_text.text = Localization.GetText(m_textID, Language.NULL);
    }

    public void Show()
    {
        m_infoObj.SetActive(true);
    }

    public void Hide()
    {
        m_infoObj.SetActive(false);
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }
}
