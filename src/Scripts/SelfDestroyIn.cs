using UnityEngine;

// once switched on, the object is destroyed after m_lifetime seconds
public class SelfDestroyIn : MonoBehaviour
{
	public bool m_on;

	public float m_lifetime = 1.0f;

	void Update()
	{
		if (!m_on)
		{
			return;
		}

		m_lifetime -= Time.deltaTime;

		if (m_lifetime < 0)
		{
			Destroy(gameObject);
		}
	}
}
