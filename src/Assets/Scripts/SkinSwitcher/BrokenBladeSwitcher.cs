/*
 * At start, gives the children brokenBlade0 to brokenBlade3 the current skin's broken-blade
 * sprites at indices 0 to 3, so the list needs four.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrokenBladeSwitcher : MonoBehaviour {
	// Use this for initialization
	void Start () {
		List<Sprite> m_sprites = SkinManager.instance.skin.GetBrokenBladeSprites ();
		transform.Find ("brokenBlade0").GetComponent<SpriteRenderer> ().sprite = m_sprites [0];
		transform.Find ("brokenBlade1").GetComponent<SpriteRenderer> ().sprite = m_sprites [1];
		transform.Find ("brokenBlade2").GetComponent<SpriteRenderer> ().sprite = m_sprites [2];
		transform.Find ("brokenBlade3").GetComponent<SpriteRenderer> ().sprite = m_sprites [3];
	}	
}
