/*
 * Keeps a portal's in or out animation playing while objects pass through. Each In or Out call
 * adds 0.2 s to a timer capped at 1.5 s and raises the matching bool on the parent Teleport's
 * animator. Update counts the timer down and lowers both bools when it runs out.
 */
using UnityEngine;

public class TeleportationAnim : MonoBehaviour 
{
	private Teleport m_currTeleport;

	private float m_currAnimTime;

	private float m_animTimeOneObj = 0.2f;

	private float m_maxAnimTime = 1.5f;

	private string m_currType = string.Empty;

	// Use this for initialization
	void Start () 
	{
		m_currTeleport = GetComponentInParent<Teleport> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_currAnimTime > 0) {
			m_currAnimTime -= Time.deltaTime;
			if (m_currAnimTime < 0) {
				m_currAnimTime = 0;
				m_currTeleport.animator.SetBool ("in", false);
				m_currTeleport.animator.SetBool ("out", false);
			}
		}
	}

	public void In()
	{
		// A new run starts when the timer is idle or the direction changed; three quick entries
		// give 0.6 s.
		if (m_currAnimTime == 0 || m_currType != "in") {
			m_currTeleport.animator.SetBool ("in", true);
			m_currAnimTime = 0;
			m_currType = "in";
		}
		m_currAnimTime += m_animTimeOneObj;
		if (m_currAnimTime >= m_maxAnimTime) {
			m_currAnimTime = m_maxAnimTime;
		}
	}

	public void Out()
	{
		if (m_currAnimTime == 0 || m_currType != "out") {
			m_currTeleport.animator.SetBool ("out", true);
			m_currAnimTime = 0;
			m_currType = "out";
		}
		m_currAnimTime += m_animTimeOneObj;
		if (m_currAnimTime >= m_maxAnimTime) {
			m_currAnimTime = m_maxAnimTime;
		}
	}
}
