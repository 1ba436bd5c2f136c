/*
 * Rocket finisher. Every child of this object is a launch hole, and one second after Start a
 * rocket is fired from each hole with body part 7 set as its part. Update polls the rockets; once
 * more than half have exploded or been destroyed, it breaks the ragdoll apart, pushes the three
 * parts in random directions, gives each rocket still flying a random part and starts the title
 * sequence. After that the polling stops for good.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class Rocketality : MonoBehaviour
{
	[SerializeField] GameObject m_text;
	[SerializeField] GameObject m_rocket;

	RagdollPart m_body0;
	RagdollPart m_body1;
	RagdollPart m_body2;
	Ragdoll m_ragdoll;
	bool m_textCreated = false;

	List<GameObject> 				m_arrHoles = new List<GameObject>();
	bool 							m_isUpdateRocket = true;
	List<GameObject> 				m_rockets = new List<GameObject>();
	/// <summary>
	/// Rebuilt on every poll and cleared at its end; only the poll that passes the threshold uses
	/// it.
	/// </summary>
	List<RocketBullet>  			m_arrNotExplosedRocket = new List<RocketBullet>();


	void Start()
	{
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
		m_body0 = m_ragdoll.GetPartByType(6);
		m_body1 = m_ragdoll.GetPartByType(7);
		m_body2 = m_ragdoll.GetPartByType(8);
		m_body0.rigidbody.drag = 2;
		m_body1.rigidbody.drag = 2;
		m_body2.rigidbody.drag = 2;

		// Holes are collected before this object moves to the origin, but their positions are read
		// a second later, after the move.
		for (int i = 0; i < transform.childCount; ++i)
		{
			m_arrHoles.Add(transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < m_arrHoles.Count; ++i)
		{
			m_arrHoles[i].SetActive(true);
		}

		StartCoroutine(CraeteAllRocket());

		transform.position = Vector3.zero;

		FatalitySound.PlayFatalitySound(FatalitySoundType.ROCKETALITY_OPEN, null, 1f, true, 1f);
	}

	void Update()
	{
		UpdateRrockets();
	}


	IEnumerator ShowHole(GameObject _hole, float _time)
	{

		yield return new WaitForSeconds(_time);
		_hole.SetActive(true);
	}

	IEnumerator CraeteAllRocket()
	{
		yield return new WaitForSeconds(1.0f);
		for (int i = 0; i < m_arrHoles.Count; ++i)
		{
			CreateRocket(m_arrHoles[i].transform.position);
			m_arrHoles[i].transform.Find("rocketality_hole_animation").gameObject.GetComponent<Animator>().SetTrigger("hide");
		}

		FatalitySound.PlayFatalitySound(FatalitySoundType.ROCKETALITY_SHOW_ROCKET, null, 1f, true, 1f);
		SoundManager.PlaySoundWeapon(null, WeaponSoundType.ROCKET_FLY, 1.0f, true, true);
	}

	private void CreateRocket(Vector3 _position)
	{
		GameObject rocket = Instantiate(m_rocket) as GameObject;
		RocketBullet roketBullet = rocket.GetComponent<RocketBullet>();
		roketBullet.m_speed = 7;
		roketBullet.isInFatality = true;
		roketBullet.SetRagdollPart(m_body1);
		rocket.transform.position = _position;
		m_rockets.Add(rocket);
	}
		
	private void UpdateRrockets()
	{
		if (m_isUpdateRocket)
		{
			int countExplosedRocket = 0;
			for (int i = 0; i < m_rockets.Count; ++i)
			{
				// Destroyed rockets compare equal to null in Unity and are counted with those
				// flagged isExploded.
				if (m_rockets[i] == null)
				{
					++countExplosedRocket;
					continue;
				}
				RocketBullet roketBullet = m_rockets[i].GetComponent<RocketBullet>();
				if (roketBullet.isExploded)
				{
					++countExplosedRocket;
				}
				else
				{
					m_arrNotExplosedRocket.Add(m_rockets[i].GetComponent<RocketBullet>());
				}
			}

			// The threshold uses integer division on the hole count: with 5 holes 5/2 is 2, so the
			// third exploded rocket triggers it; with 4 holes it also takes 3.
			if (countExplosedRocket > m_arrHoles.Count/2)
			{
				m_isUpdateRocket = false;
				if ( m_textCreated == false)
				{
					m_textCreated = true;
					StartCoroutine(CreateText());
				}

				m_ragdoll.BreakApart();
				// Parts are looked up again after BreakApart instead of reusing the fields.
				RagdollPart body0 = m_ragdoll.GetPartByType(6);
				RagdollPart body1 = m_ragdoll.GetPartByType(7);
				RagdollPart body2 = m_ragdoll.GetPartByType(8);

				Vector2 randomVector2  = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
				body0.SetImpuls(randomVector2.normalized);
				randomVector2  = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
				body1.SetImpuls(randomVector2.normalized);
				randomVector2  = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
				body2.SetImpuls(randomVector2.normalized);

				for (int i = 0; i < m_arrNotExplosedRocket.Count; ++i)
				{
					// Random.Range with int bounds excludes the upper one, so 0, 1 and 2 each pick
					// a part with equal odds.
					int randomPart = Random.Range(0, 3);
					if ( randomPart == 0)
						m_arrNotExplosedRocket[i].SetRagdollPart(body0);
					else if(randomPart == 1)
							m_arrNotExplosedRocket[i].SetRagdollPart(body1);
						else 
							m_arrNotExplosedRocket[i].SetRagdollPart(body2);
				}


			}
			m_arrNotExplosedRocket.Clear();
		}
	}

	IEnumerator CreateText()
	{
		// Half a second at quarter speed, then normal speed for another half second before the
		// text appears.
		Game.instance.SetSpeed(0.25f);
		yield return new WaitForSeconds(0.5f);
		Game.instance.SetSpeed(1.0f);
		yield return new WaitForSeconds(0.5f);
		GameObject text = Instantiate(m_text) as GameObject;
		text.transform.position = Vector3.zero;

		FatalitySound.PlayFatalitySound(FatalitySoundType.ROCKETALITY_SHOW_TEXT, null, 1.0f, true, 1f);
		FatalityName.instance.PlayFatalityName(15);
	}

	void OnDestroy()
	{
		StopAllCoroutines();

	}
}
