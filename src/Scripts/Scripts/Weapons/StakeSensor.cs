/*
 * Trigger sensor on a child of the Stake, checked on every physics step that a living
 * Player-tagged part stays inside. The object named sensorDeleteJoints releases the pin once the
 * joint delay has passed. Any other sensor asks for a pierce, forced for hand-mode boxes and
 * otherwise only when the game's ragdoll is not hanging.
 */
using UnityEngine;

public class StakeSensor : MonoBehaviour
{
	private Stake m_stake;
	private Ragdoll m_ragdoll;

	void Start()
	{
		m_stake = transform.parent.gameObject.GetComponent<Stake>();
	}

	void OnTriggerStay2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
		{
			if (gameObject.name == "sensorDeleteJoints")
			{
				if (m_stake.jointCanBeDestroy) {
					m_stake.DeleteJoints();
				}
			}
			else
			{
				if (GameMode.IsHandMode ()) {
					HM_Box comp = _collider.gameObject.GetComponent<HM_Box> ();
					if (comp) {
						m_stake.Pierce (_collider.gameObject, true);
						return;
					}

				}

				if (!Game.instance.GetRagdoll ().isHanging) {
					m_stake.Pierce (_collider.gameObject);
				}
			}
		}
	}		
}
