/*
 * Forwards trigger contacts to the parent's Monstrality: a "Player"-tagged collider whose
 * RagdollPart is T_BODY_0, T_BODY_1 or T_BODY_2 calls OnFloor.
 */
using UnityEngine;

public class MonstralitySensorFloor : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D _collider)
    {
        if(_collider.gameObject.tag == "Player")
        {
			// Any collider tagged "Player" must carry a RagdollPart, because the result is used
			// without a null check.
			if (
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0 ||
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1 ||
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2
			)
			{
				transform.parent.gameObject.GetComponent<Monstrality>().OnFloor();
			}
        }
    }
}
