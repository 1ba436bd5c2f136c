/*
 * Init hides the chest, Update shows it after m_appearDelay (0.3 s by default), and the effect
 * destroys itself after m_lifeTime (2 s).
 */
using UnityEngine;

public class BoxAppearFX : MonoBehaviour 
{
	public float m_appearDelay = 0.3f;
	public float m_lifeTime = 2f;

	GameObject m_chest;
	float m_time = 0;

	public void Init(GameObject chest)
	{
		m_chest = chest;
		m_chest.SetActive(false);
		m_time = 0;
	}

	void Update()
	{
		m_time += Time.deltaTime;

		if(m_chest != null && !m_chest.activeSelf && m_time >= m_appearDelay)
		{
			m_chest.SetActive(true);
		}

		if(m_time >= m_lifeTime)
		{
			Destroy(gameObject);
		}
	}
}
