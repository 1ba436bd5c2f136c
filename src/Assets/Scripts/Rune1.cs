using UnityEngine;

/// <summary>
/// Adds no behaviour of its own, because Start and Update are empty.
/// </summary>
public class Rune1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
