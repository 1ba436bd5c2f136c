using UnityEngine;

public class MonstralitySensorFloor : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D _collider)
    {
        if(_collider.gameObject.tag == "Player")
        {
			if (
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.TYPE_MAIN_BODY ||
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.TYPE_LEFT_HAND ||
				_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.TYPE_RIGHT_HAND
			)
			{
				transform.parent.gameObject.GetComponent<Monstrality>().OnFloor();
			}
        }
    }
}
