/*
 * Drives a crossbow bolt after launch: it shows a delayed trail, reacts when it hits a wall or a
 * ragdoll part, and swaps between two trail renderers when moved. On either hit it removes its
 * Rigidbody2D and box colliders so it stays where it landed, turns its trail off, reports the hit
 * to the shared CrossbowBoltManager and plays a hit sound. A part hit also parents the bolt to
 * that part and asks the owning Crossbow for damage, so SetCrossbow must have run before any such
 * hit. Setting ignogeTeleport to true hides the trail, and Update turns it back on once
 * m_trailOffset has run down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoltCollision : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the hidden trail is shown again; it only counts down while m_needTrailOn
    /// is set.
    /// </summary>
    float m_trailOffset = 0.2f;
    bool m_ignoreTeleport;
    CrossbowBoltManager m_boltManager;
    bool m_needTrailOn;
    Crossbow m_crossbow;

	TrailRenderer m_trail0;
	TrailRenderer m_trail1;
	AudioSource _audioSource;

    // Use this for initialization
    void Awake()
    {
        // Needs a scene object named Managers carrying a CrossbowBoltManager, and both trail
        // children, or Awake throws.
        m_boltManager = GameObject.Find("Managers").GetComponent<CrossbowBoltManager>();
		m_trail0 = gameObject.transform.Find ("arrow_trail0").gameObject.GetComponent < TrailRenderer >();
		m_trail1 = gameObject.transform.Find ("arrow_trail1").gameObject.GetComponent < TrailRenderer >();
		// trail1 starts hidden; CopyTrail activates it the first time the trails are swapped.
		m_trail1.gameObject.SetActive(false);
		_audioSource = gameObject.GetComponent< AudioSource > ();

    }

    // Update is called once per frame
    void Update()
    {
        if (m_needTrailOn)
        {
            m_trailOffset -= Time.deltaTime;

            if (m_trailOffset <= 0)
            {
                m_needTrailOn = false;
                TrailOn(true);
            }
        }
    }

    void OnCollisionEnter2D(Collision2D _collision)
    {
        if (_collision.gameObject.tag == "walls")
        {
            // Destroy takes effect at the end of the frame, so the rest of this call still sees
            // the components; with body and colliders gone the bolt stays fixed where it hit.
            Destroy(gameObject.GetComponent<Rigidbody2D>());
            var colliders = gameObject.GetComponents<BoxCollider2D>();

            for (int i = 0; i < colliders.Length; i++)
            {
                Destroy(colliders[i]);
            }

            TrailOn(false);

            m_boltManager.AddAsHit(gameObject, false);
            m_boltManager.ResetAngle(gameObject);
			// sound play
			SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.CROSSBOW_HIT_WALL, 1.0f );
        }
				
        if (_collision.gameObject.tag == "Player")
        {
            // Parenting to the struck part makes the bolt move with the ragdoll from now on.
            gameObject.transform.parent = _collision.gameObject.transform;
            Destroy(gameObject.GetComponent<Rigidbody2D>());
            var colliders = gameObject.GetComponents<BoxCollider2D>();

            for (int i = 0; i < colliders.Length; i++)
            {
                Destroy(colliders[i]);
            }

            TrailOn(false);
            
            m_boltManager.AddAsHit(gameObject, true);
            m_crossbow.DeadDamage(_collision.gameObject.GetComponent<RagdollPart>());

			// sound play
			SoundManager.PlaySoundWeapon( _audioSource, WeaponSoundType.CROSSBOW_HIT_RAGDOLL, 1.0f );
        }
    }

    public bool ignogeTeleport
    {
        set
        {
            m_ignoreTeleport = value;
            if (m_ignoreTeleport)
            {
                TrailOn(false);
                m_needTrailOn = true;
            }
        }
        get
        {
            return m_ignoreTeleport;
        }
    }

    public void SetCrossbow(Crossbow _crossbow)
    {
        m_crossbow = _crossbow;
    }

    /// <summary>
    /// Only trail0 is toggled here; trail1 is driven by CopyTrail and HideTrail.
    /// </summary>
    void TrailOn(bool _val)
    {
		m_trail0.enabled = _val;
    }

	/// <summary>
	/// Hands the trail over: whichever renderer is detached is re-attached at (-1,0,0) behind the
	/// bolt with a 1 s lifetime, and the attached one is left in the world and shortened by
	/// HideTrail. trail0 starts as a child, so the first call takes the else branch and brings
	/// trail1 into use.
	/// </summary>
	public void CopyTrail()
	{
		if (m_trail0.transform.parent == null) 
		{
			m_trail1.transform.parent = null;

			m_trail0.transform.parent = gameObject.transform;
			m_trail0.transform.localPosition = new Vector3 (-1f,0f,0f);
			m_trail0.time = 1f;
			StartCoroutine( HideTrail ( m_trail1 ) );
			if (!m_trail1.gameObject.activeSelf)
			{
				m_trail1.gameObject.SetActive (true);
			}
		}
		else
		{
			m_trail0.transform.parent = null;

			m_trail1.transform.parent = gameObject.transform;
			m_trail1.transform.localPosition = new Vector3 (-1f,0f,0f);
			StartCoroutine( HideTrail ( m_trail0 ) );
			m_trail1.time = 1f;
			if (!m_trail1.gameObject.activeSelf)
			{
				m_trail1.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Cuts the lifetime by 0.1 s each frame while it is at least 0.5 s; from 1 s it stops after
	/// about six frames, near 0.4 s, so the left-behind trail fades out instead of vanishing.
	/// </summary>
	IEnumerator HideTrail( TrailRenderer _trail )
	{
		while (_trail.time >= 0.5f) 
		{
			_trail.time -= 0.1f;
			yield return null;
		}
	}
}
