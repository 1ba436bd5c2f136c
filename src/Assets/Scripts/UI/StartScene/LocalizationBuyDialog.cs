/*
 * Fills the buy dialog's texts from Localization and refreshes them on every language change,
 * subscribing in Start and unsubscribing in OnDestroy. Start caches the Text components by child
 * path before its first UpdateText call, which needs them. It then hides the buy holder, shifts
 * the ads holder 150 units right and the play holder 150 units left in local x, and shows the ads
 * holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationBuyDialog : MonoBehaviour {

    Text m_headText;
    Text m_buyText;
    Text m_adsText;
    Text m_playText;
    Text m_fullVersionHelp;

    void Start() {
        Localization.Instance.OnChangeLang += UpdateText;

        m_headText = transform.Find("text").GetComponent<Text>();

        m_buyText = transform.Find("buyHolder").Find("buy").Find("Text").GetComponent<Text>();
        m_adsText = transform.Find("adsHolder").Find("ads").Find("Text").GetComponent<Text>();
        m_playText = transform.Find("playHolder").Find("play").Find("Text").GetComponent<Text>();

        m_fullVersionHelp = transform.Find("buyHolder").Find("Text").GetComponent<Text>();
        UpdateText();

        gameObject.transform.Find("buyHolder").gameObject.SetActive(false);
        Vector3 pos = gameObject.transform.Find("adsHolder").localPosition;
        pos.x += 150.0f;
        gameObject.transform.Find("adsHolder").localPosition = pos;
        pos = gameObject.transform.Find("playHolder").localPosition;
        pos.x -= 150.0f;
        gameObject.transform.Find("playHolder").localPosition = pos;
        gameObject.transform.Find("adsHolder").gameObject.SetActive(true);
    }

    void UpdateText() {
        m_headText.text = Localization.GetText("buy_dialog_description", Localization.currentLanguage);

        m_buyText.text = Localization.GetText("buy_full_version", Localization.currentLanguage);
        m_adsText.text = Localization.GetText("ads", Localization.currentLanguage);

        // Hand mode labels the play button with the "t_close" text and every other mode with
        // "del_weapon".
        if (GameMode.IsHandMode()) {
            m_playText.text = Localization.GetText("t_close", Localization.currentLanguage);
        } else {
            m_playText.text = Localization.GetText("del_weapon", Localization.currentLanguage);
        }
        m_fullVersionHelp.text = Localization.GetText("full_version_help", Localization.currentLanguage);
    }

    /// <summary>
    /// Removing the handler stops the Localization instance from calling UpdateText on a destroyed
    /// dialog.
    /// </summary>
    void OnDestroy() {
        Localization.Instance.OnChangeLang -= UpdateText;
    }
}
