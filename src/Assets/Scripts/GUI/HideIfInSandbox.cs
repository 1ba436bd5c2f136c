/*
 * Deactivates its own object at start in sandbox or M_DESERT mode; Update does nothing.
 */
using UnityEngine;

public class HideIfInSandbox : MonoBehaviour {

	void Start () {

        if (GameMode.GetInSandbox() ||
            GameMode.GetGameMode() == GameMode.M_DESERT)
        {
            gameObject.SetActive(false);
        }
	}
	

	void Update () {
	
	}
}
