/*
 * Reskins the hook-kill blood each LateUpdate using the current skin's sprite list, fetched once
 * at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class MacealityBloodSwitcher : MonoBehaviour {
	private List<Sprite>			m_sprites;

	private SpriteRenderer			m_blood0;
	private SpriteRenderer			m_blood1;
	private SpriteRenderer			m_blood2;

	private string					m_currSpriteName = string.Empty;
	// Use this for initialization
	void Start () {
		m_sprites = SkinManager.instance.skin.GetMacealityBlood ();

		m_blood0 = transform.Find ("hookality_blood_animation").Find ("hook_blood").GetComponent<SpriteRenderer>();
		m_blood1 = transform.Find ("hookality_blood_animation").Find ("hook_blood1").GetComponent<SpriteRenderer>();
		m_blood2 = transform.Find ("hookality_blood_animation").Find ("hook_blood2").GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		m_currSpriteName = m_blood2.sprite.name;
		// The frame number is the last character of hook_blood2's current sprite name, so a name
		// ending in 5 selects m_sprites[3]; the digit must be 2 or more.
		int spriteNumber = int.Parse (m_currSpriteName[m_currSpriteName.Length-1].ToString());

		m_blood2.sprite = m_sprites [spriteNumber - 2]; // анимация
		// The list's last two sprites are the blur layers.
		m_blood0.sprite = m_sprites [m_sprites.Count-1]; // блюра
		m_blood1.sprite = m_sprites [m_sprites.Count-2]; // блюра2
	}
}
