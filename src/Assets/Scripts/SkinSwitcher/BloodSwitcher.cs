/*
 * Each time the object is enabled, sets its child renderer's blood sprite to the one serialized
 * for the current skin.
 */
using UnityEngine;

public class BloodSwitcher : MonoBehaviour {
	[SerializeField]private Sprite			m_dummyBlood;
	[SerializeField]private Sprite			m_zombiBlood;
	[SerializeField]private Sprite			m_robotBlood;
	[SerializeField]private Sprite			m_logBlood;

	private SpriteRenderer					m_spriteRenderer;
	private SkinEnum						m_currentSkin;

	// Use this for initialization
	void Awake () {
		m_spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	void OnEnable(){
		ChangeBlood ();
	}


	void ChangeBlood() {
		// Skipped when the skin is unchanged since the last switch; skins without a case keep the
		// previous sprite.
		if (m_currentSkin == SkinManager.instance.skinType) {
			return;
		}

		m_currentSkin = SkinManager.instance.skinType;
		switch (m_currentSkin) {
		case SkinEnum.Dummy:
			m_spriteRenderer.sprite = m_dummyBlood;
			break;
		case SkinEnum.Zombi:
			m_spriteRenderer.sprite = m_zombiBlood;
			break;
		case SkinEnum.Robot:
			m_spriteRenderer.sprite = m_robotBlood;
			break;
		case SkinEnum.LogSkin:
			m_spriteRenderer.sprite = m_logBlood;
			break;
		}
	}

	void OnDisable() {
	}
}
