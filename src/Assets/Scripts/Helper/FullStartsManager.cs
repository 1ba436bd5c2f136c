/*
 * Keeps a single instance that writes a start count into the TextMesh at child path
 * "countStarts/count". Awake hides that counter's parent object when IAPManager.HasFullVersion()
 * or GameMode.IsHandMode() returns true.
 */
using UnityEngine;

public class FullStartsManager : MonoBehaviour {
    static FullStartsManager m_instance = null;
    TextMesh m_countMobileStarts;

    public static FullStartsManager instance {
        get {
            return m_instance;
        }
    }

    void Awake() {
        if (m_instance == null) {
            m_instance = this;
            m_countMobileStarts = transform.Find("countStarts").Find("count").GetComponent<TextMesh>();

            if (IAPManager.HasFullVersion() || GameMode.IsHandMode()) {
                HideCountMobileStarts();
            }
        } else {
            // A second instance removes only this component and leaves its GameObject in place.
            Destroy(this);
        }
    }

    public void SetCountStarts(int _count) {
        // Repeats Awake's lookup while the field is still null, as on an instance whose Awake did
        // not cache it.
        if (m_countMobileStarts == null) {
            m_countMobileStarts = transform.Find("countStarts").Find("count").GetComponent<TextMesh>();
        }

        m_countMobileStarts.text = _count.ToString();
    }

    public void HideCountMobileStarts() {
        m_countMobileStarts.transform.parent.gameObject.SetActive(false);
    }
}
