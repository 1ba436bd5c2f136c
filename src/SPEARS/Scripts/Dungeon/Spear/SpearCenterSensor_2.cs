/*
 * Hands each live, player-tagged ragdoll part that enters this trigger to the SpearCenter two
 * levels up the hierarchy.
 */
using UnityEngine;

public class SpearCenterSensor_2 : MonoBehaviour
{
	private SpearCenter m_spear;
	// Use this for initialization
	void Start()
	{
		// Looked up once in Start, so the grandparent must exist by then or this line throws.
		m_spear = transform.parent.parent.GetComponent<SpearCenter>();
	}

	private void OnTriggerEnter2D(Collider2D _collider)
	{
		if(_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().isDead == false)
		{
			if(Game.instance.GetRagdoll().isHanging && Game.instance.GetRagdoll().IsHangInWeapoinByType(70) == false) { return; }//if ragdoll hanged in some weapon
			m_spear.AddPart(_collider.gameObject.GetComponent<RagdollPart>());
		}
	}
}
