/*
 * On start, loads the main_menu scene on top of this one and turns off multi-touch input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseScene : MonoBehaviour {
	// Use this for initialization
	void Start () {
		SceneManager.LoadScene("main_menu", LoadSceneMode.Additive);
		Input.multiTouchEnabled = false;
	}
}
