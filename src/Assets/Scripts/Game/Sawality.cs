/*
 * Saw finisher. It sits at the ragdoll's position with part 7 pinned and plays a slow idle sound
 * until the child animation calls StartSpawnBlood. From then on, Update runs four seconds of
 * sawing: it sprays blood, shades the ragdoll and alternates two hit sounds. It then stops the
 * saw, unpins and breaks the ragdoll and shows the title. OnDestroy clears all spawned blood.
 */
using UnityEngine;
using System.Collections;


public class Sawality : MonoBehaviour
{
	[SerializeField] 	GameObject 	m_textPref;

	Ragdoll 		m_ragdoll;
	bool 			m_spawnBlood = false;
	float 			m_waitTime = 0.0f;
	/// <summary>
	/// Spawn interval in seconds; at 60 fps each frame lasts about 0.017 s, so blood spawns on
	/// every frame.
	/// </summary>
	float 			m_maxWaitTime = 0.01f;
	float 			m_workTime = 4.0f;
	DecalManager	m_bloodManager;
	Animator		m_anim;
	protected AudioSource	_audioSource;
	GameObject 		m_text;

	void Start()
	{
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
		transform.position = m_ragdoll.GetPos();
		m_ragdoll.GetPartByType(7).FreezPos();
		m_bloodManager = GameObject.Find("DecalManager").GetComponent<DecalManager>();
		m_anim = transform.Find("sawality_animation").GetComponent<Animator>();
		_audioSource = gameObject.GetComponent<AudioSource>();
		FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.SAWALITY_IDLE_SLOW, 0.8f, true, 1f);
		StartCoroutine(StartMechanismSound());
	}

	IEnumerator StartMechanismSound()
	{
		yield return new WaitForSeconds(0.6f);
		FatalitySound.PlayFatalitySound(FatalitySoundType.SAWALITY_MECHANISM_1, _audioSource, 1f, true, 1f);
	}

	void OnDestroy()
	{
		StopAllCoroutines();
		m_bloodManager.DestroyAllBlood();
	}

	bool hitSound1 = true;
	float soundFleshTimeout = 1.0f;

	void Update()
	{
		if (m_spawnBlood)
		{
			m_workTime -= Time.deltaTime;
			if (m_workTime < 0)
			{
				m_spawnBlood = false;
				_audioSource.Stop();
				m_anim.SetBool("active", false);
				m_ragdoll.GetPartByType(7).UnfreezPos();
				m_ragdoll.BreakApart();
				CreateText();
			}
			else
			{
				m_waitTime += Time.deltaTime;
				if (m_waitTime > m_maxWaitTime)
				{
					m_waitTime = 0.0f;
					m_ragdoll.ShadeForBuletality();

					// Integer Range excludes 100, so 51–99 (49 of 99 values) sprays slightly
					// upward and 1–50 sprays downward.
					int randomRange = Random.Range(1, 100);
					Vector3 dir = new Vector3(-1.0f, 0.0f, 0.0f);
					if (randomRange > 50)
					{
						dir.y = 0.5f;
					}
					else
					{
						dir.y = -0.5f;
					}

					Vector3 pos;
					pos  = new Vector3();
					pos += m_ragdoll.GetPos();
					pos.x += Random.Range(-0.8f * 0.25f, 0.8f * 0.25f);
					// Both bounds are equal, so this always adds 0.2 to y.
					pos.y += Random.Range(0.8f * 0.25f, 0.8f * 0.25f);
					m_bloodManager.SpawnAllBlood(null, pos, dir, 1.0f, false, true);

					pos  = new Vector3();
					pos += m_ragdoll.GetPos();
					pos.x += Random.Range(-2.0f, 2.0f);
					pos.y += Random.Range(-2.0f, 1.0f);
					m_bloodManager.SpawnAllBlood(null, pos, dir, 2.0f, true, false);

						
				}

				soundFleshTimeout -= Time.deltaTime;
				if (soundFleshTimeout < 0) {
					// The first hit sounds after 1 s of sawing, then every 1–2 s, switching
					// between the two hit clips.
					soundFleshTimeout = Random.Range(1f, 2f);
					if (hitSound1) {
						hitSound1 = false;
						FatalitySound.PlayFatalitySound(FatalitySoundType.SAWALITY_HIT_1, _audioSource, 1f, false, 1f);
					}
					else {
						hitSound1 = true;
						FatalitySound.PlayFatalitySound(FatalitySoundType.SAWALITY_HIT_2, _audioSource, 1f, false, 1f);
					}
				}

			}
		}
	}

	public void StartSpawnBlood()
	{
		m_spawnBlood = true;
		FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.SAWALITY_IDLE_HARD, 1f, true, 1f);
	}

	void CreateText()
	{
		m_text = Instantiate(m_textPref) as GameObject;
		m_text.transform.position = new Vector3(0, 0, 0);
		Vector3 pos = m_ragdoll.GetPos();

		FatalitySound.PlayFatalitySound(FatalitySoundType.SAWALITY_SHOW, null, 1.0f, true, 1f);
		FatalityName.instance.PlayFatalityName(10);
	}
}
