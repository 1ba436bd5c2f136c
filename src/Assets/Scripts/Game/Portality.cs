/*
 * Portal finisher. It moves to y -4.2, slows the game to quarter speed, removes the floor after
 * 0.2 s, spawns a platform at 0.5 s and shows the title text 1 s after that. A Player-tagged body
 * entering its trigger restores normal speed and is stopped dead by going kinematic; OnDestroy
 * also restores speed, so the slowdown ends even if that contact never happens.
 */
using UnityEngine;
using System.Collections;


public class Portality : MonoBehaviour
{
	[SerializeField] GameObject m_textPref;
	[SerializeField] GameObject m_platformPref;
	public AudioClip m_name;

	GameObject 	m_text;
	protected AudioSource	_audioSource;


	void Start()
	{
		transform.position = new Vector3(0, -4.2f, 0);
		StartCoroutine(DestroyFloor());
		Game.instance.SetSpeed(0.25f);
		_audioSource = gameObject.GetComponent<AudioSource>();
		FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.PORTALITY_IDLE_FIRE, 0.4f, false, 1f);
		FatalitySound.PlayFatalitySound(FatalitySoundType.PORTALITY_EXPLODE, _audioSource, 1f, false, 0.4f);

		StartCoroutine(ShowCube());

		GameObject.Find("DecalManager").GetComponent<DecalManager>().HideCenterBlood();
	}

	void OnDestroy()
	{
		Game.instance.SetSpeed(1);
	}

	IEnumerator DestroyFloor()
	{
		yield return new WaitForSeconds(0.2f);
		WallManager.Reset();
		WallManager.DestroyFloor();
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		if( _collider.gameObject.tag == "Player")
		{
			Game.instance.SetSpeed(1);
			if (_audioSource != null) _audioSource.pitch = 1.0f;
			// Kinematic with zero velocity holds the body where it touched the trigger.
			_collider.gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
			_collider.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}

	IEnumerator ShowCube()
	{
		yield return new WaitForSeconds(0.5f);
		GameObject platform = Instantiate(m_platformPref) as GameObject;
		platform.transform.position = Vector3.zero;
		FatalitySound.PlayFatalitySound(FatalitySoundType.PORTALITY_OPEN, _audioSource, 1f, false, _audioSource.pitch);
		StartCoroutine(CreateText());
	}

	IEnumerator CreateText()
	{
		yield return new WaitForSeconds(1.0f);
		// The text appears 1.5 s after Start: 0.5 s until the platform plus 1 s here.
		m_text = Instantiate(m_textPref) as GameObject;
		m_text.transform.position = new Vector3(0, 2.0f, 0);
		FatalitySound.PlayFatalitySound(FatalitySoundType.PORTALITY_TEXT, null, 0.8f, true, 1f);
		_audioSource.PlayOneShot(m_name);
	}
}
