/*
 * Passes each Player-tagged ragdoll part that enters this trigger during play to the ZeroGravity
 * given to Init.
 */
using UnityEngine;

public class ZeroGSensor : MonoBehaviour
{
	private ZeroGravity m_zeroGravity;

	public void Init(ZeroGravity zeroGravity)
	{
		m_zeroGravity = zeroGravity;
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (Game.state == "play" && _collider.gameObject.tag == "Player")
		{
			m_zeroGravity.Trigger(_collider.gameObject.GetComponent<RagdollPart>());
		}
	}
}
