using UnityEngine;

public class HideIfDestroerMode : MonoBehaviour {

	void Start () {

        if (GameMode.GetGameMode() == (int)GameModeTypes.DESTROY_MODE)
        {
            gameObject.SetActive(false);
        }
	}
}
