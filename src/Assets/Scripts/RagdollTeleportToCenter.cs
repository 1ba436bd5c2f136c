/*
 * Sends the player's ragdoll to the centre when it enters this 2D trigger.
 */
using UnityEngine;

public class RagdollTeleportToCenter : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	

    void OnTriggerEnter2D(Collider2D _collider)
    {
        // Skipped while the ragdoll is on a rocket or stake, in a death ray, or in a teleport.
        if (_collider.tag == "Player" && !Game.instance.GetRagdoll().isOnRocket && !Game.instance.GetRagdoll().isOnStake && !Game.instance.GetRagdoll().isInDeathRay && !Game.instance.GetRagdoll().isInTeleport)
        {
            Game.instance.GetRagdoll().TeleportToCenter();
        }
    }
}
