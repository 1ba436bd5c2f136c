/*
 * Passes each live Player-tagged part entering this trigger to the ScaleVoodo on the parent
 * object, which decides whether to start scaling.
 */
using UnityEngine;

public class ScaleVoodoSensor : MonoBehaviour
{
	ScaleVoodo m_scale;

	// Use this for initialization
	void Start()
	{
		m_scale = transform.parent.gameObject.GetComponent<ScaleVoodo>();
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			m_scale.StartScale(_collider.gameObject.GetComponent<RagdollPart>());
		}
	}
}
