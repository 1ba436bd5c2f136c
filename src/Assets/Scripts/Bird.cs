/*
 * Spawns a bird just off the left or right edge of the camera, mirrored by a random x scale and
 * placed at a weighted random height, then pushes it across the screen with one horizontal force.
 * On the first collision with a "Player"-tagged collider it plays the dead trigger, enables
 * gravity, opens achievement 40 if not already open and screams. m_isDead and _hitGround make the
 * kill and the later "walls" landing sound each happen once.
 */
using UnityEngine;

public class Bird : MonoBehaviour

{
	AudioSource _audioSource;
	bool m_isDead = false;
	bool _hitGround = false;

	private float _speed = 1f;

	void Start()
	{
		_audioSource = GetComponent<AudioSource>();

		Vector3 newTransform = Vector3.one;
		if (Random.Range(0, 100) > 50)
		{
			newTransform.x = -1;
		}

		transform.localScale = newTransform;

		Vector3 newPos = new Vector3();

		float randomY = Random.value;


		// All bands lie above the viewport top (y above 1). For example, a draw of 0.1 gives a
		// height between 4 and 5.
		if (randomY < 0.05f)
		{
			randomY = Random.Range(2f, 4f);
		}
		else if (randomY < 0.2f)
		{
			randomY = Random.Range(4f, 5f);
		}
		else
			randomY = Random.Range(5f, 6f);


		if (newTransform.x == 1)
		{
			newPos = Camera.main.ViewportToWorldPoint(new Vector3(1.1f, randomY, 0));
		}
		else
		{
			newPos = Camera.main.ViewportToWorldPoint(new Vector3(-0.1f, randomY, 0));
		}

		newPos.z = 0;

		transform.position = newPos;

		_speed = Random.Range(100f, 150f);

		// The force opposes the x scale, so a bird spawned at viewport x 1.1 moves left.
		GetComponent<Rigidbody2D>().AddForce(new Vector2(_speed * (-newTransform.x), 0));
	}

	void OnCollisionEnter2D(Collision2D _collision)
	{
		if (!m_isDead)
		{
			if (_collision.collider.tag == "Player")
			{
				transform.Find("bird_anim").Find("bird_inside").GetComponent<Animator>().SetTrigger("dead");
				GetComponent<Rigidbody2D>().gravityScale = 1;
				m_isDead = true;

				//Achievement Kill.
				if (!GameSave.IsSteamAchievementOpened(40))
				{
					GameSave.OpenSteamAchievement(40, 0, 0, true, true);
				}
				//Achievement End.


				if (_audioSource != null)
				{
					if (_audioSource.isPlaying)
					{
						_audioSource.Stop();
					}
				}

				DesertSounds.PlayScreamBird(_audioSource, 0.5f);
			}
		}

		if (m_isDead && !_hitGround)
		{
			if (_collision.collider.tag == "walls")
			{
				_hitGround = true;
				DesertSounds.PlayBirdHitGround(_audioSource, 0.5f);
			}

		}
	}
}
