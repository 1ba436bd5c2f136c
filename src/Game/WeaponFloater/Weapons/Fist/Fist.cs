/*
 * Fist behaves like Spring; its two overrides only call the base methods.
 */
using UnityEngine;

public class Fist : Spring {
	
	protected override void Start () {
		base.Start();
	}
	
	protected override void Update () {
		base.Update();
	}
}
