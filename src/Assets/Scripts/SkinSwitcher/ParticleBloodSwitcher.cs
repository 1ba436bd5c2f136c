/*
 * On enable or when called, sets this particle system's start color to the current skin's blood
 * color; does nothing without a skin.
 */
using UnityEngine;

public class ParticleBloodSwitcher : MonoBehaviour {
	private SkinEnum		m_currentSkin;
	private bool			m_onAwake = false;

	void OnEnable(){
		ChangeColor ();
	}

	public void ChangeColor() {

		if (SkinManager.instance == null || SkinManager.instance.skin == null) {
			return;
		}

		m_currentSkin 	= SkinManager.instance.skinType;
		var main 		= GetComponent<ParticleSystem> ().main;
		main.startColor = (ParticleSystem.MinMaxGradient)SkinManager.instance.skin.bloodColor;

	}
}
