/*
 * Controls a shuriken fired by a Sawgun through three looks, normal, stuck and broken, each a
 * child object switched on by ChangeState. OnTriggerStay2D hurts live ragdoll parts once while the
 * shuriken still has a Rigidbody2D, and then, once it is stuck, on each stay callback until m_ammo
 * runs out and it breaks. Against walls, a level 2 shuriken sticks and a level 1 one is placed and
 * broken at once, unless CheckIgnoreCollision rules the contact out. SetSawgun must run before any
 * part is touched, and Init sets the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Suriken : MonoBehaviour {

    /// <summary>
    /// The states used by ChangeState; only NORMAL reacts to walls.
    /// </summary>
    public const int NORMAL = 0;
    public const int STICK = 1;
    public const int BROKEN = 2;

    /// <summary>
    /// Hits a stuck shuriken can deal before it breaks; the hit dealt in flight uses none.
    /// </summary>
    [SerializeField]
    int m_ammo = 1;

    int m_state;
    /// <summary>
    /// Only levels 1 and 2 get a wall reaction; any other level ignores walls.
    /// </summary>
    int m_lvl = 1;
    Sawgun m_sawgun;

    GameObject m_normalState;
    GameObject m_stickState;
    GameObject m_brokenState;

    bool m_damageInFlyDealed;
    bool m_ignoreTeleport;
    /// <summary>
    /// Velocity saved when the shuriken breaks, used to aim blood; it stays zero unless a
    /// Rigidbody2D was present at that moment.
    /// </summary>
    Vector2 m_vel;
    /// <summary>
    /// Makes the BROKEN setup run only once, even if ChangeState(BROKEN) is called again.
    /// </summary>
    bool m_broken;


	TrailRenderer m_trail0;
	TrailRenderer m_trail1;
	AudioSource _audioSource;

	Rigidbody2D m_rigBody;

    
	// Use this for initialization
	void Start () 
    {
        m_normalState = transform.Find("normal").gameObject;
        m_stickState = transform.Find("stick").gameObject;;
        m_brokenState = transform.Find("broken").gameObject;;

        m_vel = new Vector2();
        // Starts NORMAL, which needs the three state children found just above.
        ChangeState(0);
		m_trail0 = transform.Find ("trail0").gameObject.GetComponent < TrailRenderer >();
		m_trail1 = transform.Find ("trail1").gameObject.GetComponent < TrailRenderer >();
		m_trail1.gameObject.SetActive(false);
		_audioSource = gameObject.GetComponent< AudioSource > ();

		m_rigBody = GetComponent< Rigidbody2D > ();
        
	}

    public void Init(int lvl)
    {
        m_lvl = lvl;
    }
	
	// Update is called once per frame
	void Update () 
    {

	}

    void OnTriggerStay2D(Collider2D _collider)
    {
        // With no hits left the shuriken ignores every contact, walls included.
        if (m_ammo <= 0)
            return;

        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            // A Rigidbody2D means it is still flying; only one damaging hit is allowed in flight,
            // marked by m_damageInFlyDealed.
            if (gameObject.GetComponent<Rigidbody2D>())
            {                
                if (!m_damageInFlyDealed)
                {
                    Rigidbody2D rigid = gameObject.GetComponent<Rigidbody2D>();
                    
                    m_damageInFlyDealed = true;
                    m_sawgun.DealDamage(_collider.gameObject.GetComponent<RagdollPart>(), false);
                    GenerateBlood(transform.position, rigid.velocity);
                }
            }
            else
            {
                // A stuck shuriken hurts on each stay callback and uses up one ammo each time;
                // with the default m_ammo of 1 it breaks after its first hit.
                m_sawgun.DealDamage(_collider.gameObject.GetComponent<RagdollPart>(), true);
                GenerateBlood(transform.position, m_vel);
                    m_ammo--;
                Achievement66.Progress();
            }

			// sound play
			WeaponSound.PlayShurikenHit( _audioSource, 1.0f ); 
            if (m_ammo == 0)
            {
                ChangeState(BROKEN);
            }
        }

        // Stuck or broken shurikens no longer react to walls.
        if (m_state != NORMAL)
        {
            return;
        }
        
        if (_collider.gameObject.tag == "walls" && m_lvl == 2)
        {
            if (CheckIgnoreCollision(_collider))
            {
                return;
            }
            bool _isBlock = false;
            // A block clone gets a deeper placement in StickSuriken.
            if (_collider.gameObject.name == "block(Clone)")
            {
                _isBlock = true;
            }
            StickSuriken(_collider.bounds, _isBlock);
            ChangeState(STICK);

			// sound play
			WeaponSound.PlayShurikenHitWall( _audioSource, 0.5f ); 
        }

        if (_collider.gameObject.tag == "walls" && m_lvl == 1)
        {
            if (CheckIgnoreCollision(_collider))
            {
                return;
            }

            // The Rigidbody2D removal in StickSuriken is deferred, so ChangeState(BROKEN) still
            // finds it and saves its velocity.
            StickSuriken(_collider.bounds, false);
            ChangeState(BROKEN);

			// sound play
			WeaponSound.PlayShurikenHitWall( _audioSource, 0.5f ); 
        }
    }

    /// <summary>
    /// Returns true for contacts to skip: colliders named 0 or 1, children of axeSensor, or any
    /// contact while the shuriken is inside a 2.1 by 5 box centred on a teleport's anchor.
    /// </summary>
    bool CheckIgnoreCollision(Collider2D _collider)
    {
        Transform parent = _collider.gameObject.transform.parent;
        if(_collider.gameObject.name == "0" || _collider.gameObject.name == "1")
        {
            return true;
        }
        if(parent != null)
        {
            if (parent.name == "axeSensor")
            {
                return true;
            }
        }
        if (TeleportManager.instance.IsTeleportExist())
        {
            foreach (GameObject _teleport in TeleportManager.instance.teleports)
            {
                Bounds bounds = new
                Bounds(_teleport.GetComponent<Teleport>().GetAnchorPos(), new Vector3(2.1f, 5.0f));
                if (bounds.Contains(transform.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    void GenerateBlood(Vector3 pos, Vector3 aim)
    {
        GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnAllBlood(null, pos, aim);
    }

    /// <summary>
    /// Chooses the wall from the collider's centre: x above 10, x below -10, y above 5, y below -5,
    /// checked in that order, with rotations of 90, 270, 180 and 0 degrees. The shuriken is moved
    /// to that face, one radius out plus a random ±0.18. A block pulls it radius/1.5 further in:
    /// with radius 0.3, a min x of 12 and offset 0 give 11.7, or 11.9 for a block. If no case
    /// matches it stays where it is.
    /// </summary>
    void StickSuriken(Bounds _bounds, bool _isBlock)
    {
        Vector3 _vec = _bounds.min - transform.position;

        Destroy(gameObject.GetComponent<Rigidbody2D>());
        float radius = gameObject.GetComponent<CircleCollider2D>().radius;

        Vector3 pos = Vector3.zero;
        float offset = Random.Range(-0.18f, 0.18f);
        if (_bounds.center.x > 10)
        {
            pos = new Vector3(_bounds.min.x - radius + offset, transform.position.y, transform.position.z);
            transform.eulerAngles = new Vector3(0, 0, 90);
            if (_isBlock)
            {
                pos.x += radius / 1.5f;
            }
            transform.position = pos;
        }
        else if (_bounds.center.x < -10)
        {
            pos = new Vector3(_bounds.max.x + gameObject.GetComponent<CircleCollider2D>().radius + offset, transform.position.y, transform.position.z);
            transform.eulerAngles = new Vector3(0, 0, 270);
            if (_isBlock)
            {
                pos.x -= radius / 1.5f;
            }
            transform.position = pos;
        }
        else if (_bounds.center.y > 5)
        {
            pos = new Vector3(transform.position.x, _bounds.min.y - gameObject.GetComponent<CircleCollider2D>().radius + offset, transform.position.z);
            transform.eulerAngles = new Vector3(0, 0, 180);
            if (_isBlock)
            {
                pos.y += radius / 1.5f;
            }
            transform.position = pos;
        }
        else if (_bounds.center.y < -5)
        {
            pos = new Vector3(transform.position.x, _bounds.max.y + gameObject.GetComponent<CircleCollider2D>().radius + offset, transform.position.z);
            transform.eulerAngles = new Vector3(0, 0, 0);
            if (_isBlock)
            {
                pos.y -= radius / 1.5f;
            }
            transform.position = pos;
        }
        ignogeTeleport = true;
        
    }

    public void ChangeState(int _state)
    {
        m_state = _state;
        switch (m_state)
        {
            case NORMAL:
                {
                    m_normalState.SetActive(true);
                    m_stickState.SetActive(false);
                    m_brokenState.SetActive(false);
                }
                break;
            case STICK:
                {
                    m_normalState.SetActive(false);
                    m_stickState.SetActive(true);
                    m_brokenState.SetActive(false);
                }
                break;
            case BROKEN:
                {
                    if (!m_broken)
                    {
                        m_normalState.SetActive(false);
                        m_stickState.SetActive(false);
                        m_brokenState.SetActive(true);

                        // When breaking while already stuck the Rigidbody2D may be gone; otherwise
                        // its velocity is kept for blood before removal.
                        Rigidbody2D rigid = gameObject.GetComponent<Rigidbody2D>();
                        if (rigid != null)
                        {
                            m_vel = rigid.velocity;
                            Destroy(gameObject.GetComponent<Rigidbody2D>());
                        }

                        // Removing the collider ends all further trigger callbacks.
                        Destroy(gameObject.GetComponent<CircleCollider2D>());
                    }
                    m_broken = true;
                }
                break;
        }
    }

	/// <summary>
	/// Same hand-over as the crossbow bolt's: the detached trail is re-attached at the shuriken's
	/// centre with a 1 s lifetime, and the other is left behind to shrink.
	/// </summary>
	public void CopyTrail()
	{
		if (m_trail0.transform.parent == null) 
		{
			m_trail1.transform.parent = null;

			m_trail0.transform.parent = gameObject.transform;
			m_trail0.transform.localPosition = Vector3.zero;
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
			m_trail1.transform.localPosition = Vector3.zero;
			StartCoroutine( HideTrail ( m_trail0 ) );
			m_trail1.time = 1f;

			if (!m_trail1.gameObject.activeSelf)
			{
				m_trail1.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Shortens the lifetime by 0.05 s per frame while it is at least 0.5 s, so from 1 s it takes
	/// about ten frames, half the bolt's speed.
	/// </summary>
	IEnumerator HideTrail( TrailRenderer _trail )
	{
		while (_trail.time >= 0.5f) 
		{
			_trail.time -= 0.05f;
			yield return null;
		}
	}

    public void SetSawgun(Sawgun _sawgun)
    {
        m_sawgun = _sawgun;
    }

    public int state
    {
        get
        {
            return m_state;
        }
    }

    public bool ignogeTeleport
    {
        set
        {
            m_ignoreTeleport = value;
        }
        get
        {
            return m_ignoreTeleport;
        }
    }
}
