/*
 * In play mode it pushes each living Player-tagged ragdoll part inside this trigger along the
 * Teleport's direction, at 0.015 times that direction per physics step. Init reads the direction
 * once, from two parents up.
 */
using UnityEngine;

public class TeleportGravitySensor : MonoBehaviour
{
	private const float GRAVITY_IMPULS = 0.015f;

	private Vector2 m_direction;
	private bool m_playMode;

	public void Init()
	{
		m_direction = transform.parent.parent.GetComponent<Teleport>().direction;
	}

	public void PlayMode()
	{
		m_playMode = true;
	}

	public void Reset()
	{
		m_playMode = false;
	}

	void OnTriggerStay2D(Collider2D _collider)
	{
		if (m_playMode && _collider.gameObject.tag == "Player")
		{
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
			if (!part.isDead)
			{
				part.SetImpuls(m_direction * GRAVITY_IMPULS);
			}
		}
	}
}
