/*
 * Keeps this Text showing the localized tutorial_msg_8 string and refreshes it on each
 * OnChangeLang event.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMsg8Text : MonoBehaviour
{
    private void Start()
    {
        Localization.Instance.OnChangeLang += UpdateText;
        // Sets the text now, because the event only covers later changes.
        UpdateText();
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    void UpdateText()
    {
        this.GetComponent<Text>().text = Localization.GetText("tutorial_msg_8");
    }
}
