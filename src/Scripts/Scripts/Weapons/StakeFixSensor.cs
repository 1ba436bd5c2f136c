/*
 * Trigger sensor three levels below the Stake that asks it to pin whatever enters. In hand mode a
 * box is passed with boxFlag set; otherwise only a living Player-tagged part whose ragdoll is not
 * hanging is passed.
 */
using UnityEngine;

public class StakeFixSensor : MonoBehaviour 
{
	private Stake m_stake;

	void Start()
	{
		m_stake = transform.parent.parent.parent.gameObject.GetComponent<Stake>();
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if (GameMode.IsHandMode ()) {
			HM_Box comp = _collider.gameObject.GetComponent<HM_Box> ();
			if (comp) {
				m_stake.Fixing (_collider.gameObject, true);
				return;
			}
		}

		if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead && !_collider.gameObject.GetComponent<RagdollPart>().GetRagdoll().isHanging)
		{
			m_stake.Fixing (_collider.gameObject);
		}
	}
}
