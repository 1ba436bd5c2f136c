/*
 * Steers a homing rocket at a ragdoll part, explodes it on contact and handles detours through
 * teleports. FixedUpdate sets the Rigidbody2D's velocity straight at m_target every physics step
 * and turns the sprite to match, switching to a live part when the aimed one dies or exploding
 * when none are left. RocketBulletManager.ChangeTarget can send the rocket to a teleport point,
 * after which UpdateMoveToTeleport passes it on to that teleport's bullet sensor; while
 * ignogeTeleport is set, it returns to its original part once a short delay runs out. Boom spawns
 * the pooled explosion, decals and sound, unregisters from the manager and destroys the rocket.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketBullet : CachedTransform
{
    public GameObject m_explosionPref;
    public int m_speed;

    /// <summary>
    /// The part the rocket was launched at; m_target is where it is currently flying, which may be
    /// a teleport point or sensor instead.
    /// </summary>
    GameObject m_part;
    List<ParticleSystem> m_explosionPartSystem = new List<ParticleSystem>();
    GameObject m_explosion;
    Rocket m_mainRocketGun;
    Ragdoll m_ragdoll;
    GameObject m_target;
    Vector2 m_direction = new Vector2();
    RocketBulletManager m_rocketManager;
    /// <summary>
    /// The first ignore window lasts 0.3 s; when it ends the value is reset to 0.2 s for later
    /// windows.
    /// </summary>
    float m_ignoreTeleportOffset = 0.3f;
    bool m_ignoreTeleport;
    bool m_isMoveToTeleport;
    bool m_isInFatality;
    bool m_isExploded;

    bool m_startPosInited;
    /// <summary>
    /// Position at the previous physics step; the first step records it before measuring, so its
    /// distance is 0.
    /// </summary>
    Vector3 m_prevPos;

	void Start()
	{
        m_ragdoll = Game.instance.GetRagdoll();
        if (m_ragdoll == null)
        {
            m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();
        }
        // The manager's static instance is only assigned in its own Start, which may not have run
        // yet, hence the lookup on Managers.
        m_rocketManager = RocketBulletManager.instance;
        if (m_rocketManager == null)
        {
            m_rocketManager = GameObject.Find("Managers").GetComponent<RocketBulletManager>();
        }
	}

    public void SetAsChicken()
    {
        cachedTransform.Find("chicken").gameObject.SetActive(true);
        cachedTransform.Find("rocket 1").gameObject.SetActive(false);
    }

    public void SetMainRocketgun(Rocket _gun)
    {
        m_mainRocketGun = _gun;
    }

    public void SetRagdollPart(RagdollPart _part) 
    {
        m_part = _part.gameObject;
        m_target = m_part;
    }

    void Update()
    {
        UpdateIgnoreTeleport();
        UpdateMoveToTeleport();
    }

    private void UpdateIgnoreTeleport()
    {
        if (m_ignoreTeleport)
        {
            m_ignoreTeleportOffset -= Time.deltaTime;
            if (m_ignoreTeleportOffset <= 0.0f)
            {
                m_ignoreTeleport = false;
                m_ignoreTeleportOffset = 0.2f;
                // Once the window passes, the rocket goes back to the originally aimed part.
                SetTarget(m_part);
            }
        }
    }

    private void FixedUpdate() 
    {
        // A missing Rigidbody2D means Boom has already run, so steering stops from the next step
        // on.
        if (m_part != null && gameObject.GetComponent<Rigidbody2D>())
        {
            // During a fatality the rocket keeps flying at a dead part; otherwise it moves to the
            // first entry of GetPartsOfRagdoll(true), or explodes if that list is empty.
            if(!m_isInFatality && m_part.GetComponent<RagdollPart>().isDead)
            {
                if (m_ragdoll.GetPartsOfRagdoll(true).Count > 0)
                {
                    SetTarget(m_ragdoll.GetPartsOfRagdoll(true)[0].gameObject);
                }
                else 
                {
                    Boom();
                }
            }

			// Velocity is overwritten each step rather than pushed by a force, so the rocket turns
			// instantly and always moves at m_speed; a target 3 right and 4 up gives direction
			// (0.6, 0.8) and an angle of about 53 degrees.
			m_direction = m_target.transform.position - cachedTransform.position;
            m_direction.Normalize();
            gameObject.GetComponent<Rigidbody2D>().velocity = m_direction * m_speed;
            float angle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
            cachedTransform.eulerAngles = new Vector3( cachedTransform.eulerAngles.x, cachedTransform.eulerAngles.y, angle);

            if (!m_startPosInited)
            {
                m_prevPos = cachedTransform.position;
                m_startPosInited = true;
            }
            float diff = Vector3.Distance(cachedTransform.position, m_prevPos);
            m_prevPos = cachedTransform.position;
            // Reports the distance covered this step to Achievement41.
            Achievement41.Progress(diff);
        }
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player")
        {
			// Damage goes through the launching Rocket only if SetMainRocketgun was called.
			if (m_mainRocketGun)
			{
				m_mainRocketGun.SetRealDemage(gameObject, gameObject.GetComponent<BulletStat>().m_damage, gameObject.GetComponent<BulletStat>().m_impulse);
			}
            // The Destroy inside Boom is deferred, so the lines below still run with this object's
            // components in place.
            Boom();
            if (m_part.GetComponent<RagdollPart>().GetRagdoll().isOnRocket)
            {
                Achievement43.Progress();
            }
            if(m_isInFatality)
            {
                // Pushes the touched part along the direction from the rocket to m_part, at a
                // third of BulletStat.m_impulse; an impulse of 30 gives a push of length 10.
                Vector2 impulse = new Vector2(m_part.GetComponent<RagdollPart>().GetPosition().x - gameObject.transform.position.x, m_part.GetComponent<RagdollPart>().GetPosition().y - gameObject.transform.position.y);
                impulse.Normalize();
                _collider.gameObject.GetComponent<RagdollPart>().SetImpuls(impulse * gameObject.GetComponent<BulletStat>().m_impulse / 3);
            }
        }

    }

    private void Boom()
    {
		// Hides the visuals and disables the collider so nothing more is hit before the object is
		// removed.
		for (int i = 0; i < cachedTransform.childCount; i++) 
		{
			cachedTransform.GetChild (i).gameObject.SetActive (false);
		}

		gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		Destroy (gameObject.GetComponent<Rigidbody2D> ());
        if (Game.state == "fatality")
        {
            m_explosion = PoolManager.instance.rocketBulletExplosionFatalityPool.GetObject();
            BaseWeapon.SetLayerRecursively(m_explosion, "fatality");
        }
        else
        {
            m_explosion = PoolManager.instance.rocketBulletExplosionPool.GetObject();
        }

        Game.instance.decalManager.SpawnExplotionDecal(cachedTransform.position, 0.6f);
        Vector3 aim = new Vector3(1f, 0f, 0f);
        // Local +x is the rocket's nose after FixedUpdate's rotation, so blood is sprayed along
        // its flight direction.
        aim = cachedTransform.TransformVector(aim);
        Game.instance.decalManager.SpawnAllBlood(null, cachedTransform.position, aim, 1f, true, true);

        m_explosion.transform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y, -1f);

        // The explosion goes back to the same pool it came from once its particle system's
        // duration has passed.
        PoolManager.instance.ReturnToPool(Game.state == "fatality" ? PoolManager.instance.rocketBulletExplosionFatalityPool : PoolManager.instance.rocketBulletExplosionPool, m_explosion, m_explosion.GetComponent<ParticleSystem>().main.duration);
        

        if (Game.instance.GetRagdoll().isDead())
        {
            Functions.ChangeLayer(m_explosion, "fatality");
        }

        SoundManager.PlayRocketExplosion(1f);
        isExploded = true;

        if (RocketBulletManager.instance != null)
        {
            RocketBulletManager.instance.RemoveBullet(gameObject);
        }
        else
        {
            Debug.Log("RocketBulletManager not init");
        }

        Destroy(gameObject);
    }

    private void UpdateMoveToTeleport()
    {
        if (isMoveToTeleport)
        {
            if (Vector2.Distance(cachedTransform.position, m_target.transform.position) < 0.2f)
            {
                // Expects the target's parent to hold teleportWalls/bulletSensor; ChangeTarget
                // aims at a pointForRocket child, whose parent is the teleport.
                SetTarget(m_target.transform.parent.Find("teleportWalls").Find("bulletSensor").gameObject);
                isMoveToTeleport = false;
            }
        }
    }

    public void SetTarget(GameObject _target)
    {
        m_target = _target;
    }

    public void Dispose()
    {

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

    /// <summary>
    /// Set by RocketBulletManager.ChangeTarget and cleared when the rocket comes within 0.2 units
    /// of the point.
    /// </summary>
    public bool isMoveToTeleport
    {
        set
        {
            m_isMoveToTeleport = value;
        }
        get
        {
            return m_isMoveToTeleport;
        }
    }

    public bool isInFatality
    {
        set
        {
            m_isInFatality = value;
        }
        get
        {
            return m_isInFatality;
        }
    }

    public bool isExploded
    {
        set
        {
            m_isExploded = value;
        }
        get
        {
            return m_isExploded;
        }
    }

    void OnDestroy()
    {
    }
}
