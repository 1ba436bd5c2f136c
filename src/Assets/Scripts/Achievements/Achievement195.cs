/*
 * Declares only empty Start and Update methods and keeps no progress state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement195 : BaseAchievement {

    private void Start() { }

    private void Update() { }
}
