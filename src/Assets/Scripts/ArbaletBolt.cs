/*
 * Drives a crossbow bolt after launch; Init caches its trails, sprites, body and audio source and
 * must run before any collision or trail call. While flying, FixedUpdate keeps the bolt pointed
 * along its velocity. On its first hit with a "walls" or "Player" tagged object it removes its
 * physics, shows the embedded sprite and is flagged so later collisions do nothing. SwitchTrail
 * alternates between two trails and leaves the old one detached in world space, and Update
 * re-attaches and hides a detached trail once it has no points left.
 */
using UnityEngine;

public class ArbaletBolt : MonoBehaviour
{

	private mArbalet m_arbalet;
	private TrailRenderer trail1;
	private TrailRenderer trail2;
	private TrailRenderer currentTrail;
	private SpriteRenderer img;
	private SpriteRenderer wallImg;
	private SpriteRenderer currWallHitImg;
	/// <summary>
	/// Set once the bolt has stuck in something; it turns every later collision into a no-op.
	/// </summary>
	bool inDestroy = false;
	float m_time = 10f;
	const float m_maxTime = 10f;

	Rigidbody2D m_body;

    private AudioSource m_audioSource;
	
	public void Init(mArbalet arbalet)
	{
		m_arbalet = arbalet;
		trail1 = transform.Find("trail1").GetComponent<TrailRenderer>();
		trail2 = transform.Find("trail2").GetComponent<TrailRenderer>();
		// Only 30% of normal gravity, so the bolt drops slowly over its flight.
		GetComponent<Rigidbody2D>().gravityScale = 0.3f;
		
		// The bolt starts on trail1, and trail2 stays hidden until SwitchTrail brings it in.
		currentTrail = trail1;
		trail2.gameObject.SetActive(false);
		gameObject.name = "arbalet_bolt";
		
		img = transform.Find("img").GetComponent<SpriteRenderer>();
		wallImg = transform.Find("in_wall/img").GetComponent<SpriteRenderer>();

		m_body = GetComponent<Rigidbody2D>();
        m_audioSource = GetComponent<AudioSource>();
	}
	
	void OnCollisionEnter2D(Collision2D _collision)
	{
		if (!inDestroy)
		{
			bool active = false;
			
			if (_collision.gameObject.tag == "walls")
			{
				// Removing the body and every box collider freezes the bolt where it hit the wall.
				Destroy(gameObject.GetComponent<Rigidbody2D>());
				var cols = gameObject.GetComponents<BoxCollider2D>();
				foreach (var col in cols)
				{
					Destroy(col);
				}
				cols = null;
				
				active = true;

                SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.CROSSBOW_HIT_WALL, 1f);
            }
			
			if (_collision.gameObject.tag == "Player")
			{
				// Parenting to the hit object makes the bolt move with that ragdoll part, and
				// nulling m_body stops FixedUpdate from rotating it.
				gameObject.transform.parent = _collision.gameObject.transform;
				Destroy(m_body);
				m_body = null;

                var cols = gameObject.GetComponents<BoxCollider2D>();
                foreach (var col in cols)
                {
                    Destroy(col);
                }
                cols = null;

				active = true;

				m_arbalet.DeadDamage(_collision.gameObject.GetComponent<RagdollPart>(), gameObject);
                // Blood is sprayed along the bolt's local +x in world space, which FixedUpdate has
                // kept aligned with the flight direction.
                GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(null, gameObject.transform.position, transform.TransformVector(new Vector2(1f, 0f)), 0.6f);

                SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.CROSSBOW_HIT_RAGDOLL, 1f);
                Achievement169.Progress();
			}
			
			if (active)
			{
				img.gameObject.SetActive(false);
				wallImg.gameObject.SetActive(true);

				if (_collision.gameObject.tag != "Player")
				{
					// Random.Range with integers excludes the upper bound, so this picks one of
					// wall1, wall2 or wall3.
					currWallHitImg = transform.Find("in_wall/wall" + Random.Range(1, 4)).GetComponent<SpriteRenderer>();
					currWallHitImg.gameObject.SetActive(true);
					Achievement170.Progress();
				}
				
				inDestroy = true;
			}
			
			// The trail is hidden on every collision, including ones with untagged objects where
			// the bolt does not stick.
			currentTrail.gameObject.SetActive(false);
		}
	}
	
	public void SwitchTrail()
	{
		// The outgoing trail is unparented so its drawn points stay in the world and fade out
		// instead of following the bolt.
		if (currentTrail == trail1)
		{
			trail1.transform.parent = null;
			currentTrail = trail2;
		}
		else
		{
			trail2.transform.parent = null;
			currentTrail = trail1;
		}
		
		currentTrail.transform.parent = transform;
		currentTrail.transform.position = transform.Find("trail_pos").position;
		currentTrail.gameObject.SetActive(true);
	}
	
	public void FixedUpdate()
	{
		if (m_body != null)
			m_body.transform.right = m_body.velocity;	
	}
	
	public void Update()
	{
		UpdateLeftTrail(trail1);
		UpdateLeftTrail(trail2);
	}
	
	private void UpdateLeftTrail(TrailRenderer trail)
	{
		// A detached trail with no points left has fully faded, so it is returned to trail_pos and
		// hidden, ready for the next SwitchTrail.
		if (trail.transform.parent == null && trail.positionCount == 0)
		{
			trail.transform.parent = transform;
			trail.transform.position = transform.Find("trail_pos").position;
			trail.gameObject.SetActive(false);
		}
	}
}
