/*
 * Marks the ragdoll as inside a teleport when a Player-tagged collider enters, and clears the mark
 * five seconds later. Each new entry restarts that timer.
 */
using UnityEngine;
using System.Collections;

public class TeleportRagdollSensor : MonoBehaviour {
	private Coroutine m_teleportOffFunc = null;

	private void OnTriggerEnter2D (Collider2D _collider)
	{
		if(Game.instance.GetRagdoll() == null)
		{
			return;
		}

		if(_collider.tag == "Player")
		{
			Game.instance.GetRagdoll().isInTeleport = true;
			if(m_teleportOffFunc != null)
			{
				StopCoroutine(m_teleportOffFunc);
			}
			m_teleportOffFunc = StartCoroutine(TeleportOff());
		}
	}

	private IEnumerator TeleportOff()
	{
		yield return new WaitForSeconds(5.0f);
		if(Game.instance.GetRagdoll() != null)
		{
			Game.instance.GetRagdoll().isInTeleport = false;
		}

	}
}
