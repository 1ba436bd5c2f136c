/*
 * Trigger collider that forwards bodies tagged Player, bullet or water_fish to its Blackhole as
 * they enter and leave. Init must run before any trigger fires.
 */
using UnityEngine;

public class BlackholeSensor : MonoBehaviour
{
	private Blackhole m_blackhole;
	private bool m_turnOn = true;

	public void Init(Blackhole blackhole)
	{
		m_blackhole = blackhole;
	}

	void Update()
	{
	}

	void OnTriggerEnter2D(Collider2D _collision)
	{
		// turnOn is false for bullets and dead player parts, so they can only join an attack that
		// is already running.
		m_turnOn = true;
		string _tag = _collision.gameObject.tag;

		if (_tag == "bullet")
			m_turnOn = false;
		if (_tag == "Player")
		{
			if (_collision.gameObject.GetComponent<RagdollPart>().isDead)
				m_turnOn = false;
			else
			{
				// A living player part marks the ragdoll as inside the black hole.
				Ragdoll r = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
				if (r)
					r.SetInBlackhole(true);
			}
		}
		if (CheckTag(_tag))
		  m_blackhole.AddRigidBody(_collision.gameObject.GetComponent<Rigidbody2D>(), m_turnOn);
	}

	void OnTriggerExit2D(Collider2D _collision)
	{
		if (CheckTag(_collision.gameObject.tag))
			m_blackhole.RemoveRigidBody(_collision.gameObject.GetComponent<Rigidbody2D>());
	}

	private bool CheckTag(string tag)
	{

		if (tag == "Player" ||
			tag == "bullet" ||
			tag == "water_fish")
			return true;
		return false;
	}
}
