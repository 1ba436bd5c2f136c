/*
 * Sits on the mace's ball and forwards collisions with living Player-tagged ragdoll parts at a
 * relative speed above 5 to the parent HM_Mace's DealDamage.
 */
using UnityEngine;

public class HM_MaceBall : MonoBehaviour {
	// PRIVATE
	private HM_Mace m_mace;
	
	// Use this for initialization
	void Start () {	
		m_mace = transform.parent.GetComponent<HM_Mace>();
	}
	
	// Update is called once per frame
	void Update () {
	}	

	void OnCollisionEnter2D(Collision2D col)
	{
		float magnitude = col.relativeVelocity.magnitude;
		RagdollPart part = col.gameObject.GetComponent<RagdollPart>();
		
		if (col.gameObject.tag == "Player" && part != null && !part.isDead)
		{
			if (magnitude > 5)
			{
				m_mace.DealDamage(col.gameObject.GetComponent<RagdollPart>(), magnitude);
			}
		}
	}
}
