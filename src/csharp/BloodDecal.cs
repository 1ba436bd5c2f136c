/*
 * A pooled blood decal that, after BeginFade, lowers its sprite's alpha every frame and then goes
 * back to the pool that matches its decal type. OnEnable and OnDisable clear the fade flags, so a
 * reused decal starts out still.
 */
using UnityEngine;

public class BloodDecal : MonoBehaviour {
	
	public enum DecalType {
		NORMAL,
		AXE,
		EXPLOTION
	};

	void Start() {
		m_sprite = transform.Find("sprite").GetComponent<SpriteRenderer>();
	}

	void Update() {
		if (m_doUpdate == false) return;

		if (m_needFade) {
			// Fading at twice the frame time, a fully opaque decal with alpha 1 is gone after
			// about half a second.
			m_life -= Time.deltaTime * 2;
			if (m_life < 0) {
				m_doUpdate = false;
				m_needFade = false;
				ReturnToPoolNow();
				return;
			}

			Color col = m_sprite.color;
			col.a = m_life;
			m_sprite.color = col;
		}
	}

	public void ReturnToPoolNow() {
		switch (m_type) {
			case DecalType.NORMAL:
				PoolManager.instance.ReturnToPool(PoolManager.instance.bloodDecalPool, gameObject, 0f);
				break;
			case DecalType.AXE:
				PoolManager.instance.ReturnToPool(PoolManager.instance.axeBloodDecalPool, gameObject, 0f);
				break;
			case DecalType.EXPLOTION:
				PoolManager.instance.ReturnToPool(PoolManager.instance.explosionDecalPool, gameObject, 0f);
				break;
		}
	}

	float m_life = 1.0f;
	
	public void BeginFade() {
		// Starting from the sprite's current alpha keeps a decal that is already faint from
		// jumping back to opaque.
		m_life = m_sprite.color.a;
		m_needFade = true;
		m_doUpdate = true;
	}

	SpriteRenderer m_sprite;
	public bool m_needFade = false;
	bool m_doUpdate = false;
	public DecalType m_type = DecalType.NORMAL;

	void OnDisable() {
		m_doUpdate = false;
		m_needFade = false;
	}

	void OnEnable() {
		m_doUpdate = false;
		m_needFade = false;
	}

}
