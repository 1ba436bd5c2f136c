/*
 * Shows the localized click_achievement_txt string, refreshes it on each OnChangeLang event, and
 * hides the whole object on iPad.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMsg1_2Text : MonoBehaviour
{
    private void Start()
    {
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText();

        if (GUIManager.IS_IPAD)
        {
            // The OnChangeLang subscription made above stays in place while the object is
            // inactive.
            this.gameObject.SetActive(false);
        }

    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    private void Update()
    {
    }

    void UpdateText()
    {
        this.GetComponent<Text>().text = Localization.GetText("click_achievement_txt");
    }
}
