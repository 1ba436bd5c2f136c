/*
 * Hooks a Player-tagged collider entering this trigger onto the parent Hook, with the same
 * build-state and hook-state guards as HookExitSensor.
 */
using UnityEngine;

public class HookSensor : MonoBehaviour
{
    Hook m_hook;
    // Start is called before the first frame update
    void Start()
    {
		m_hook = gameObject.transform.parent.gameObject.GetComponent<Hook>();
    }
	
	void OnTriggerEnter2D(Collider2D _collision)
	{
		if(Game.state == "build")
			return;

		if(m_hook == null)
			return;

		if(m_hook.isDestroy || m_hook.isAfterHoking)
			return;

		Ragdoll ragdoll = Game.instance.GetRagdoll();
		// A hanging ragdoll is skipped unless it hangs in weapon type 12 or 61.
		if(ragdoll.isHanging == true && ragdoll.IsHangInWeapoinByType(12) == false && ragdoll.IsHangInWeapoinByType(61) == false)
			return;

		if(_collision.gameObject.tag == "Player")
		{
			bool isOneHealth = _collision.gameObject.GetComponent<RagdollPart>().isDead;
			m_hook.HookRagdoll(_collision.gameObject, !isOneHealth);
		}
	}
}
