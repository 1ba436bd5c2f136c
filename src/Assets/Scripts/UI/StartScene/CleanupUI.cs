/*
 * On Awake, destroys the serialized PC object if it is assigned. In dungeon mode it also activates
 * a "dungeon_bg" child of the mobile object, if both of them exist.
 */
using UnityEngine;

public class CleanupUI : MonoBehaviour {

    [SerializeField] GameObject _mobile;
    [SerializeField] GameObject _pc;
    [SerializeField] GameObject _mobileTab;

    void Awake() {
        GameObject mobileOV = null;
        mobileOV = _mobile;

        if (_pc != null) {
            Destroy(_pc);
        }

        if (GameMode.IsDungeonMode()) {
            if (mobileOV != null && mobileOV.transform.Find("dungeon_bg") != null) {
                mobileOV.transform.Find("dungeon_bg").gameObject.SetActive(true);
            }
        }
    }
}
