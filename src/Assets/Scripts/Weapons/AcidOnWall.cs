/*
 * Acid stain left on a wall. Its particleCollider child is registered with Dragon while the stain
 * lives, and a living player part touching it marks it for destruction on the next Update. Any
 * player part contact, living or dead, also regenerates the mask, counts the achievement and plays
 * the acid sound.
 */
using UnityEngine;

public class AcidOnWall : MonoBehaviour
{
	GameObject m_poison;

	bool m_needDestroy = false;
	MaskManager m_maskManager;
	// Use this for initialization
	void Start ()
	{
		if (GameObject.Find ("MaskManager") != null) {
			m_maskManager = GameObject.Find ("MaskManager").GetComponent<MaskManager> ();
		}

		Dragon.AddWeaponOnWall (transform.Find ("particleCollider").gameObject);
	}

	public void Init (GameObject p, float damage)
	{
		m_poison = p;
	}

	void Update ()
	{
		if (m_needDestroy) {
			Destroy (gameObject);
		}
	}

	void OnCollisionEnter2D (Collision2D _collision)
	{
		string tagObject = _collision.gameObject.tag;
		switch (tagObject) {
		case "Player":
			RagdollPart part = _collision.gameObject.GetComponent<RagdollPart> ();
			if (!part.isDead) {
				m_needDestroy = true;
			}
			if (m_maskManager) {
				m_maskManager.NeedGenerateMask ();
			}
			Achievement94.Progress ();
			part.PlayAcidSound ();
			break;
		}
	}

	void OnDestroy()
	{
		Dragon.RemoveWeaponOnWall (transform.Find ("particleCollider").gameObject);
	}
}
