/*
 * While this object exists, the grid named "PlacementGrid" ignores selection. OnDestroy restores
 * it only if that grid still exists.
 */
using UnityEngine;

public class WeaponSelection : MonoBehaviour {

    void Start() {
        GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().IgnoreSelection();
    }

    void OnDestroy() {
        if (GameObject.Find("PlacementGrid") != null)
            GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>().StopIgnoreSelection();
    }
}
