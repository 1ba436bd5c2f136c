/*
 * A plain MonoBehaviour with empty Start and Update; it holds no achievement state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement206 : MonoBehaviour {

    private void Start() { }

    private void Update() { }
}
