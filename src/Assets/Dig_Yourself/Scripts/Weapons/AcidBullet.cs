/*
 * Acid projectile fired by a Poison weapon. It turns to face its velocity, and when it hits a
 * living player part or a wall it freezes, hides and starts a two-second countdown. A wall hit
 * also leaves a burst at Poison level 1, or an acid stain at level 2, rotated to the contact
 * normal. The bullet is handed back through Poison.DestroyBullet once the countdown ends and no
 * stain remains. Init must run before any wall hit or countdown end, because both read the Poison
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AcidBullet : MonoBehaviour {
    public GameObject m_acidOnWallPrefab;
	public GameObject m_acidBoom;
	private Rigidbody2D		m_rigidBody;
	private float m_damage;
	GameObject m_poison;
	ParticleSystem m_particles;
	bool m_inDestroy = false;
	float m_timeLeft = 2;
	/// <summary>
	/// Set only by a level 2 wall hit. Unity's null check also reads true once the stain has been
	/// destroyed, and that is what releases the bullet.
	/// </summary>
	GameObject m_acidOnWall = null;
    MaskManager m_maskManager;
    private AudioSource _audioSource;
    // Use this for initialization
    void Start () {
		m_rigidBody = GetComponent<Rigidbody2D> ();
		m_particles = transform.Find ("anim").Find ("particles").gameObject.GetComponent<ParticleSystem> ();
        // MaskManager is optional; without it, stains are spawned without regenerating the mask.
        if (GameObject.Find("MaskManager") != null) {
            m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
        }
        _audioSource = GetComponent<AudioSource>();
	}

	public void Init (GameObject p, float damage) {
		m_damage 	= damage;
		m_poison 	= p;
	}
	
	void FixedUpdate () {
		var angle = LightingSegment.GetAngle (new Vector3 (m_rigidBody.velocity.x, m_rigidBody.velocity.y, 0));
		transform.eulerAngles = new Vector3 (0, 0, angle);
	}

	void Update () {
		if (m_inDestroy) {
			m_timeLeft -= Time.deltaTime;
			// Both conditions must hold, so after a level 2 hit the bullet stays past the two
			// seconds for as long as its stain exists.
			if (m_timeLeft < 0 && m_acidOnWall == null) {
				if (m_particles.isPlaying) {
					m_particles.Stop ();
				}
				m_poison.GetComponent<Poison> ().DestroyBullet (gameObject);
			}
		}
		
	}

	void OnCollisionEnter2D (Collision2D _coll) {
		string tagObject = _coll.gameObject.tag;
		switch (tagObject) {
			case "Player":
				RagdollPart part = _coll.gameObject.GetComponent<RagdollPart> ();
                // A hit on a dead part does not stop the bullet, though the hit sound still plays.
                if (!part.isDead) {
				    Disable ();
				}
                WeaponSound.PlayAcidHit(_audioSource, 1); 
				break;
			case "walls":
				int level = m_poison.GetComponent<Poison> ().GetLevel ();
				if (level == 1) {

					var normal = _coll.contacts [0].normal;
					var angleBoom = LightingSegment.GetAngle (new Vector3 (normal.x, normal.y, 0));
					var boom = Instantiate (m_acidBoom, transform.position, new Quaternion ());
					boom.transform.eulerAngles = new Vector3 (0, 0, angleBoom);
                    WeaponSound.PlayAcidHit(_audioSource, 1); 
				} else if (level == 2) {
					var normalAcid = _coll.contacts[0].normal;
					var angleAcid = LightingSegment.GetAngle (new Vector3 (normalAcid.x, normalAcid.y, 0));
					// Jitter of up to 0.15 along the wall: it goes on x when the normal's angle is
					// exactly 0 or 180, and on y otherwise.
					var offset = Random.Range (-0.15f, 0.15f);
					Vector3 pos;
					if (angleAcid == 0 || angleAcid == 180) {
						pos = new Vector3 (transform.position.x + offset, transform.position.y, transform.position.z);
					} else {
						pos = new Vector3 (transform.position.x, transform.position.y + offset, transform.position.z);
					}

					m_acidOnWall = Instantiate (m_acidOnWallPrefab, pos, new Quaternion ());
					m_acidOnWall.transform.eulerAngles = new Vector3 (0, 0, angleAcid);
                    if (m_maskManager) {
                        m_maskManager.NeedGenerateMask();
                    }
                    WeaponSound.PlayAcidUpgradeHitWall(_audioSource, 1);
                }
                Disable ();
                break;
        }
        
	}

    void OnDestroy() {
    }

    /// <summary>
    /// Freezes the bullet and turns off its collider so no further hits register, then starts the
    /// countdown that Update reads.
    /// </summary>
    void Disable() {
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2();
        rb.rotation = 0f;
        rb.isKinematic = true;
        GetComponent<CircleCollider2D>().enabled = false;
        transform.Find("anim").GetComponent<Animator>().SetTrigger("hide");
        m_inDestroy = true;
    }


	/// <summary>
	/// Particles stop now and restart 0.1 seconds later through the coroutine.
	/// </summary>
	public void Teleportation () {
		transform.Find ("anim").Find ("particles").gameObject.GetComponent <ParticleSystem> ().Stop ();
		StartCoroutine (AfterTeleportation ());
	}

	private IEnumerator AfterTeleportation () {
		yield return new WaitForSeconds (0.1f);
		transform.Find ("anim").Find ("particles").gameObject.GetComponent <ParticleSystem> ().Play ();
	}
}
