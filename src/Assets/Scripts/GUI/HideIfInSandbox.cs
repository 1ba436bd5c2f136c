using UnityEngine;

public class HideIfInSandbox : MonoBehaviour {

	void Start () {

        if (GameMode.GetInSandbox() ||
            GameMode.GetGameMode() == (int)GameModeTypes.DESTROY_MODE)
        {
            gameObject.SetActive(false);
        }
	}
	

	void Update () {
	
	}
}
