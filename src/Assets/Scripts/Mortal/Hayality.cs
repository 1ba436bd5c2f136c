/*
 * Slows the game to 0.25 at start and sets it back to 1 after 0.75 s of deltaTime; after 1.5 s it
 * shows the holder child and plays fatality name 65.
 */
using UnityEngine;

public class Hayality : MonoBehaviour
{
	private float	m_time;
	private float   slowTime = .75f;
    private bool	m_flag;
	private GameObject m_holder;

	void Start ()
	{
		Game.instance.SetSpeed(0.25f);
		m_holder = transform.Find("holder").gameObject;
	}
	
	void Update ()
	{
		slowTime -= Time.deltaTime;

		m_time += Time.deltaTime;
		if (m_time > 1.5f && m_holder.activeSelf == false)
		{
			m_holder.SetActive(true);
			FatalityName.instance.PlayFatalityName(65);
		}

        if (slowTime < 0 && m_flag == false)
        {
            m_flag = true;
            Game.instance.SetSpeed(1f);
        }
	}
}
