/*
 * Projectile fired by HM_RocketLauncher. Go launches it along its local x axis at m_speed, and it
 * explodes on a wall, on a living Player part, or when m_life runs out. Its flame is two pairs of
 * child objects, fire and c_fire. SwitchTail swaps which pair rides on the rocket and leaves the
 * other behind in the world. Boom detaches all four flames so SelfDestroyIn can finish them after
 * the rocket is gone. While alive, the rocket is registered as an HM_Box_eye target.
 */
using UnityEngine;

public class HM_Rocket : HM_BaseRangedWeapon {
	// PRIVATE
	private GameObject m_fire1;
	private GameObject m_fire2;
	private GameObject m_cFire1;
	private GameObject m_cFire2;

	private bool m_switch;
    private bool m_teleported;
    private bool m_boomed;
    private bool m_setParent1;
	private bool m_setParent2;
	
	private Vector3 m_prevPos = Vector3.zero;

	// PUBLIC
	public float m_expotionRadius = 4f;
	public float m_speed = 10f;
	public float m_life = 6f;
	// Use this for initialization
	protected override void Start () {
        // base.Start is not called; the rocket only registers as an eye target, and Go sets up
        // everything else.
        HM_Box_eye.AddTarget(transform);
    }

    void OnDestroy()
    {
        HM_Box_eye.RemoveTarget(transform);
    }

    // Update is called once per frame
    protected override void Update () {
		if (m_inFlight)
		{
            // The distance moved since the last frame feeds Achievement280. Go sets m_prevPos, so
            // the first frame does not count distance from the origin.
            float moveDistance = Vector3.Distance(transform.position, m_prevPos);
            m_prevPos = transform.position;
            Achievement280.Progress(moveDistance);

            m_life -= Time.deltaTime;
			// m_boomed stops a second explosion after a trigger hit has already called Boom.
			if (m_life < 0 && !m_boomed)
			{
				Boom(false);
			}
		}
	}

	public void Go(AudioSource audioSource)
	{
		// Repeated calls are ignored once the rocket is in flight. The flame fields are only
		// assigned here, so SwitchTail, EnableTail and Boom need Go to have run first.
		if (!m_inFlight)
		{
            WeaponSound.PlayRocketLaunch(audioSource, 0.9f);

			m_fire1 = transform.Find("fire").gameObject;
			m_fire2 = transform.Find("fire2").gameObject;
			m_fire1.SetActive(false);
			m_fire2.SetActive(false);

			m_cFire1 = transform.Find("c_fire").gameObject;
			m_cFire2 = transform.Find("c_fire2").gameObject;
			m_cFire1.SetActive(false);
			m_cFire2.SetActive(false);

			m_body = GetComponent<Rigidbody2D>();
			
			m_needUpdatePosAndAim = false;
			m_inFlight = true;
			// Velocity follows the rocket's local x axis: with the default speed of 10 and a
			// rotation of 90 degrees this is (0, 10).
			m_body.velocity = transform.TransformVector(new Vector3(1f, 0, 0))*m_speed;

			m_fire1.SetActive(true);
			m_fire2.SetActive(true);
			m_cFire1.SetActive(true);
			m_cFire2.SetActive(true);

			// m_switch starts false, so this silent first switch parents the c_fire pair to the
			// rocket and detaches the fire pair. EnableTail then shows only the c_fire flames.
			SwitchTail(true);
            EnableTail();

            m_prevPos = transform.position;
        }
	}

	public void SwitchTail(bool silent = false)
	{
        // Only a non-silent switch sets m_teleported, which Boom needs for Achievement283.
        if (!silent)
        {
            m_teleported = true;
        }

		// Each call flips which pair is attached. The newly attached pair takes the other pair's
		// local position and stays hidden until EnableTail, while the detached pair stays where it
		// is in the world.
		m_switch = !m_switch;
		if (m_switch)
		{
			m_cFire1.transform.parent = this.transform;
			m_cFire1.transform.localPosition = m_fire1.transform.localPosition;
			m_cFire2.transform.parent = this.transform;
			m_cFire2.transform.localPosition = m_fire2.transform.localPosition;
			m_cFire1.SetActive(false);
			m_cFire2.SetActive(false);
			
			m_fire1.transform.parent = null;
			m_fire2.transform.parent = null;
		} else
		{
			m_fire1.transform.parent = this.transform;
			m_fire1.transform.localPosition = m_cFire1.transform.localPosition;
			m_fire2.transform.parent = this.transform;
			m_fire2.transform.localPosition = m_cFire2.transform.localPosition;
			m_fire1.SetActive(false);
			m_fire2.SetActive(false);
			
			m_cFire1.transform.parent = null;
			m_cFire2.transform.parent = null;
		}
	}

	public void EnableTail()
	{
		// Only flames parented to the rocket are shown; detached ones are left as they are.
		if (m_fire1.transform.parent == this.transform)
		{
			m_fire1.SetActive(true);
		}
		if (m_fire2.transform.parent == this.transform)
		{
			m_fire2.SetActive(true);
		}
		if (m_cFire1.transform.parent == this.transform)
		{
			m_cFire1.SetActive(true);
		}
		if (m_cFire2.transform.parent == this.transform)
		{
			m_cFire2.SetActive(true);
		}
	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (m_inFlight && !m_boomed)
        {           
            RagdollPart part = col.gameObject.GetComponent<RagdollPart>();

            // Dead parts and other tags are ignored. A wall has no part and counts as not a player
            // hit.
            if ((col.gameObject.tag == "Player" && part != null && !part.isDead) ||
                col.gameObject.tag == "walls")
            {
                if (part == null)
                {
                    Boom(col.gameObject.tag == "Player");
                }
                else
                {
                    Boom(col.gameObject.tag == "Player", part.IsBoxPartType());
                }
                
            }
        }
    }


    private void Boom(bool playerHit, bool isBox = false)
    {
        // Set first, so neither trigger contacts nor the life timer can explode the rocket again
        // before it is destroyed.
        m_boomed = true;

        Debug.Log("BOOM!");
        GameObject.Find("DecalManager").GetComponent<DecalManager>().SpawnExplotionDecal(transform.position, 1f);
        // Applies damage and impulse to the ragdoll within m_expotionRadius, which defaults to 4.
        Functions.ExplotionDamageAndImpulse(Game.instance.GetRagdoll(), transform.position, m_expotionRadius, m_damageImpulse, m_damage, (int)ItemType.items_rocket, gameObject);

        GameObject cloneExplosion = PoolManager.instance.rocketBulletExplosionPool.GetObject();
        // The pooled explosion returns to the pool after its particle duration.
        PoolManager.instance.ReturnToPool(PoolManager.instance.rocketBulletExplosionPool, cloneExplosion, cloneExplosion.GetComponent<ParticleSystem>().main.duration);
        cloneExplosion.transform.position = transform.position;

        if (Game.instance.GetRagdoll().isDead())
        {
            Functions.ChangeLayer(cloneExplosion, "fatality");
        }

		SoundManager.PlayRocketExplosion(1f);

		// The flames are detached and armed to self-destruct, so they outlive the rocket instead
		// of being destroyed with it.
		m_fire2.transform.parent = null;
		m_fire1.transform.parent = null;
		m_cFire2.transform.parent = null;
		m_cFire1.transform.parent = null;
		
		m_fire1.GetComponent<SelfDestroyIn>().m_on = true;
		m_fire2.GetComponent<SelfDestroyIn>().m_on = true;
		m_cFire1.GetComponent<SelfDestroyIn>().m_on = true;
		m_cFire2.GetComponent<SelfDestroyIn>().m_on = true;

        if (playerHit && m_teleported && !isBox)
        {
            Achievement283.Progress();
        }

        Destroy(gameObject);
    }
}
