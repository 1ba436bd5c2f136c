/*
 * Reports to the parent Hookality when this hook's trigger meets a Player-tagged ragdoll part of
 * type 6.
 */
using UnityEngine;

public class HookalityHookSensor : MonoBehaviour 
{
	private void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player" && _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == 6)
		{
			transform.parent.gameObject.GetComponent<Hookality>().HookTouchBody(gameObject, _collider.gameObject);
		}
	}
}
