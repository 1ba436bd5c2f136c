/*
 * Relays StakeEndAttack calls to the grandparent Stake's DeleteJoints, releasing the body.
 */
using UnityEngine;

public class StakeAnim : MonoBehaviour 
{
	private Stake m_stake;
	
	private void Start () 
	{
		m_stake = transform.parent.parent.GetComponent<Stake>();
	}

	public void StakeEndAttack()
	{
		m_stake.DeleteJoints ();
	}
}
