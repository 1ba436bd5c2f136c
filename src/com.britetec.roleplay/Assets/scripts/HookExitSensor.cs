/*
 * Releases a Player-tagged collider from the parent Hook when it leaves this trigger, skipping
 * build state and hooks already destroyed or past hooking.
 */
using UnityEngine;

public class HookExitSensor : MonoBehaviour
{
    Hook m_hook;

    // Start is called before the first frame update
    void Start()
    {
		m_hook = gameObject.transform.parent.gameObject.GetComponent<Hook>();
    }
	
	void OnTriggerExit2D(Collider2D _collision)
	{
		if(Game.state == "build")
			return;

		if(m_hook == null)
			return;

		if(m_hook.isDestroy || m_hook.isAfterHoking)
			return;
			
		if(_collision.gameObject.tag == "Player")
		{
			m_hook.RemoveHookRagdoll(_collision.gameObject);
		}
	}
}
