/*
 * CheckSkin sets the child sprite to the current skin's variant-0 sprite for the parent ragdoll
 * part's type, caching both components once.
 */
using UnityEngine;

public class OutlineSkinSwitcher : MonoBehaviour {
	private SpriteRenderer m_sprite;
	private RagdollPart m_part;
	// Use this for initialization
	private void Init() {
		if (m_sprite == null) {
			m_sprite = GetComponentInChildren<SpriteRenderer> ();
			m_part = GetComponentInParent<RagdollPart> ();
		}
	}

	public void CheckSkin () {
		Init ();
		m_sprite.sprite = SkinManager.instance.skin.GetSprite (m_part.GetPartType (), 0);
	}
}
