/*
 * Switches this object's material colour, through the shader's _Color property, between the
 * next-weapon highlight and its normal colour.
 */
using UnityEngine;

public class SelectionRenderer : MonoBehaviour
{
	public Color color = Color.white;
	public Color nextWeaponColor = Color.yellow;

	public void NextWeaponColor()
	{
		GetComponent<Renderer>().material.SetColor("_Color", nextWeaponColor);
	}

	public void ResetColor()
	{
		GetComponent<Renderer>().material.SetColor("_Color", color);
	}
}
