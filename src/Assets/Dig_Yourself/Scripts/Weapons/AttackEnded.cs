/*
 * One-shot flag: Trigger sets it, IsEnded reports it, and only Reset clears it again.
 */
using UnityEngine;

public class AttackEnded : MonoBehaviour
{
	private bool m_attackEnded = false;

	// Use this for initialization
	void Start ()
	{
	}

	public void Trigger ()
	{
		m_attackEnded = true;
	}

	public bool IsEnded ()
	{
		return m_attackEnded;
	}

	public void Reset ()
	{
		m_attackEnded = false;
	}
}
