/*
 * Shows the localized tutorial_msg_1 string on this object's Text component and rewrites it each
 * time OnChangeLang fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMsg1Text : MonoBehaviour
{
    private void Start()
    {
        Localization.Instance.OnChangeLang += UpdateText;
        UpdateText();

        if (GUIManager.IS_IPAD)
        {
            RectTransform t = this.GetComponent<RectTransform>();
            // On iPad, shifts the element 65 units down in local space and keeps x and z.
            t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y - 65f, t.localPosition.z);
        }
    }

    public void OnDestroy()
    {
        Localization.Instance.OnChangeLang -= UpdateText;
    }

    void UpdateText()
    {
        this.GetComponent<Text>().text = Localization.GetText("tutorial_msg_1");
    }
}
