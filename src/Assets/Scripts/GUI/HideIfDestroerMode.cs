/*
 * Deactivates its own object at start when the game mode is M_DESERT.
 */
using UnityEngine;

public class HideIfDestroerMode : MonoBehaviour {

	void Start () {

        if (GameMode.GetGameMode() == GameMode.M_DESERT)
        {
            gameObject.SetActive(false);
        }
	}
}
