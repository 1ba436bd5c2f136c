/*
 * Reskins the blade-kill blood. At start it fetches the current skin's floor and blade blood
 * sprite lists and finds six floor and seven blade renderers by child name. Every LateUpdate then
 * overwrites their sprites with the skin's ones. LateUpdate runs after animation, so these sprites
 * replace whatever the animation set that frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BladealityBloodSwitcher : MonoBehaviour {
	private List<Sprite>			m_spritesFloor;
	private List<Sprite>			m_spritesBlade;

	private SpriteRenderer			m_floor0;
	private SpriteRenderer			m_floor1;
	private SpriteRenderer			m_floor2;
	private SpriteRenderer			m_floor3;
	private SpriteRenderer			m_floor4;
	private SpriteRenderer			m_floor5;

	private SpriteRenderer			m_blade0;
	private SpriteRenderer			m_blade1;
	private SpriteRenderer			m_blade2;
	private SpriteRenderer			m_blade3;
	private SpriteRenderer			m_blade4;
	private SpriteRenderer			m_blade5;
	private SpriteRenderer			m_blade6;

	// Use this for initialization
	void Start () {
		// The lists are read only once, so a later skin change needs a new instance to take
		// effect.
		m_spritesFloor = SkinManager.instance.skin.GetBladealityFloorBlood ();
		m_spritesBlade = SkinManager.instance.skin.GetBladealityBladeBlood ();

		m_floor0 = transform.Find ("GameObject").GetComponent<SpriteRenderer>();
		m_floor1 = transform.Find ("GameObject (2)").GetComponent<SpriteRenderer>();
		m_floor2 = transform.Find ("GameObject (3)").GetComponent<SpriteRenderer>();
		m_floor3 = transform.Find ("GameObject (4)").GetComponent<SpriteRenderer>();
		m_floor4 = transform.Find ("GameObject (5)").GetComponent<SpriteRenderer>();
		m_floor5 = transform.Find ("GameObject (6)").GetComponent<SpriteRenderer>();

		// The blade blood renderers are children of blade_1 (2).
		m_blade0 = transform.Find ("blade_1 (2)").Find ("GameObject").GetComponent<SpriteRenderer>();
		m_blade1 = transform.Find ("blade_1 (2)").Find ("GameObject (1)").GetComponent<SpriteRenderer>();
		m_blade2 = transform.Find ("blade_1 (2)").Find ("GameObject (2)").GetComponent<SpriteRenderer>();
		m_blade3 = transform.Find ("blade_1 (2)").Find ("GameObject (3)").GetComponent<SpriteRenderer>();
		m_blade4 = transform.Find ("blade_1 (2)").Find ("GameObject (4)").GetComponent<SpriteRenderer>();
		m_blade5 = transform.Find ("blade_1 (2)").Find ("GameObject (5)").GetComponent<SpriteRenderer>();
		m_blade6 = transform.Find ("blade_1 (2)").Find ("GameObject (6)").GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// Floor renderers use indices 0, 0, 1, 2, 3, 4, so the floor list needs at least five
		// sprites.
		m_floor0.sprite = m_spritesFloor [0];
		m_floor1.sprite = m_spritesFloor [0];
		m_floor2.sprite = m_spritesFloor [1];
		m_floor3.sprite = m_spritesFloor [2];
		m_floor4.sprite = m_spritesFloor [3];
		m_floor5.sprite = m_spritesFloor [4];

		// Blade renderers share just two sprites, in the order 0, 1, 1, 0, 1, 0, 0.
		m_blade0.sprite = m_spritesBlade [0];
		m_blade1.sprite = m_spritesBlade [1];
		m_blade2.sprite = m_spritesBlade [1];
		m_blade3.sprite = m_spritesBlade [0];
		m_blade4.sprite = m_spritesBlade [1];
		m_blade5.sprite = m_spritesBlade [0];
		m_blade6.sprite = m_spritesBlade [0];
	}
}
