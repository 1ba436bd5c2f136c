/*
 * A homing sheep projectile. Once Attack launches it, Update steers it toward a target ragdoll
 * part at a rising, capped speed and picks a new target if that part dies. On trigger contact
 * after Ready, HitRagdoll deals area damage, spawns decals and a pooled explosion, and destroys
 * the sheep. Its particle trail and audio source are detached so they can outlive it, and it holds
 * one MaskManager.needMask count from Start until OnDestroy.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Sheep : MonoBehaviour
{
	[SerializeField]
	private float m_damage = 30f;

	[SerializeField]
	private float m_speed = 2f;

	[SerializeField]
	private float m_impulseRadius = 4f;

	[SerializeField]
	private Animator m_animator;

	[SerializeField]
	private GameObject m_explosionPref;

	[SerializeField]
	private AudioClip m_explotionFX;

	[SerializeField]
	private AudioClip m_appearFX;

	private RagdollPart m_targetPart;
	private bool m_isReady;
	private bool m_isFlying;
	private Rigidbody2D m_rigBody;
	private Animator m_wickAnim;
	private GameObject m_particles;
	private Transform m_particlesPos;
	private float m_currentSpeed;
	private Vector3 m_prevPos;
	private AudioSource m_audioSource;
	private bool m_updateParticlesPos = true;
	private GameObject m_boom;
	MaskManager m_maskManager;

	public void Start()
	{
		m_rigBody = GetComponent<Rigidbody2D>();
		m_animator = GetComponent<Animator>();
		m_wickAnim = transform.Find("holder/cannon_wick/cannon_wick_anim").GetComponent<Animator>();
		m_particles = this.transform.Find ("particles").gameObject;
		m_particlesPos = this.transform.Find ("particles_pos");
		m_particles.SetActive (false);

		// Unparented so the trail stays in world space; FixedUpdate copies the particles_pos
		// position into it while m_updateParticlesPos is true.
		m_particles.transform.parent = null;
		m_particles.transform.localScale = new Vector3 (1f,1f,1f);

		// Start reads transform.parent, so the sheep must be spawned as a child of a BaseWeapon.
		if (!GameSave.IN_LOAD_GAME && Game.state == "build" && this.transform.parent.GetComponent<BaseWeapon>().isInMouse)
		{
			PlaceOnSelectedWeaponLayer();
		}

		m_prevPos = transform.position;
		m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
		MaskManager.needMask++;
		m_maskManager = GameObject.Find("MaskManager").GetComponent<MaskManager>();
	}

	public void PlayAppearFX()
	{
		WeaponSound.PlaySheepAppear(m_audioSource, 0.3f);
	}

	public void PlaceOnSelectedWeaponLayer()
	{
		HandyFunctions.SetSortingLayerRecursively(this.gameObject, "SelectedWeapon", 0);
	}

	public void RestoreSpriteLayer()
	{
		HandyFunctions.SetSortingLayerRecursively(this.gameObject, "WeaponsDungeonBack", 0);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Contacts that happen before Ready is called are ignored.
		if (collision.tag == "Player" && this.m_isReady) {
			HitRagdoll (collision.GetComponent<RagdollPart>());
		}
	}

	public void HitRagdoll(RagdollPart part)
	{
		Functions.ExplotionDamageAndImpulse(part.GetRagdoll(), transform.position, m_impulseRadius,
			m_impulseRadius, m_damage, 68, null);

		DecalManager.instance.SpawnExplotionDecal(transform.position, 1f);

		// Integer Range excludes its upper bound, so this makes 4 to 7 blood splats.
		int randomBlood = UnityEngine.Random.Range(4, 8);
		for (int b = 0; b < randomBlood; b++)
		{
			var pos = part.transform.position;
			pos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
			pos.y += UnityEngine.Random.Range(-0.5f, 0.5f);
			float _angle = UnityEngine.Random.Range(0,360);
			var dir = new Vector3(Mathf.Cos(_angle), Mathf.Sin(_angle));
			float scale = Random.Range(1f, 1.5f);
			DecalManager.instance.SpawnAllBlood(part, pos, dir, scale);
		} 

		m_boom = PoolManager.instance.sheepExplotionPool.GetObject();
		// The pooled explosion goes back to the pool after its particle system's main duration.
		PoolManager.instance.ReturnToPool(PoolManager.instance.sheepExplotionPool, m_boom, m_boom.GetComponent<ParticleSystem>().main.duration);

		// Turning looping off lets the detached trail finish, and clearing the flag stops
		// FixedUpdate from moving it.
		HandyFunctions.ParticleSystemLoopRecursevly(m_particles, false);
		m_updateParticlesPos = false;

		m_boom.transform.position = transform.position;

		WeaponSound.PlaySheepExplotion(m_audioSource, 1f);

		// Detached so the explosion sound keeps playing after the sheep is destroyed below.
		m_audioSource.transform.parent = null;
		m_audioSource.GetComponent<SelfDestroyAudioSource>().Init(3);
		// Destroy takes effect at the end of the frame, so the fatality layer check below still
		// runs.
		Destroy(gameObject);
		if (Game.instance.GetRagdoll().isDead() && m_boom != null)
			Functions.ChangeLayer (m_boom, "fatality");
	}

	public void Attack(RagdollPart _part)
	{
		// m_isFlying makes launching one-shot, so later calls are ignored.
		if (!m_isFlying)
		{
			m_isFlying = true;
			m_animator.SetTrigger("fly");
			m_wickAnim.SetTrigger("start");
			m_particles.SetActive(true);
			m_targetPart = _part;

			WeaponSound.PlayRocketLaunch(m_audioSource, 0.6f);
		}
	}

	private void FixedUpdate()
	{
		if (Game.state == "play")
		{
			Achievement198.Progress((transform.position - m_prevPos).magnitude);
			m_prevPos = transform.position;
		}

		if (m_updateParticlesPos)
		{
			m_particles.transform.position = m_particlesPos.position;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (m_isFlying)
		{
			// Picks a random new part only while the ragdoll as a whole is alive.
			if (!Game.instance.GetRagdoll().isDead() && m_targetPart.isDead)
			{
				var list = Game.instance.GetRagdoll().GetPartsOfRagdoll();
				m_targetPart = list[UnityEngine.Random.Range(0,list.Count)];
			}
			Vector3 direction = m_targetPart.transform.position - transform.position;
			// Speed grows by 2 × m_speed per second and is capped at m_speed; with m_speed 2 it
			// reaches 2 after 0.5 s.
			m_currentSpeed += m_speed * Time.deltaTime * 2f;
			if (m_currentSpeed > m_speed)
			{
				m_currentSpeed = m_speed;
			}
			transform.right = direction;
			m_rigBody.velocity = transform.right * m_currentSpeed;

			// When the sheep points left (z between 90 and 270 degrees), the y scale is flipped so
			// the sprite is not upside down; each branch writes only when the sign must change.
			if ( transform.eulerAngles.z > 90f && transform.eulerAngles.z < 270f)
			{
				if (transform.localScale.y > 0f)
				{
					transform.localScale = new Vector3(-1f,-1f,1f);
				}
			}
			else
			{
				if (transform.localScale.y < 0f)
				{
					transform.localScale = new Vector3(-1f,1f,1f);
				}
			}

			m_maskManager.NeedGenerateMask();
		}
	}

	public void Ready()
	{
		m_isReady = true;
	}

	public bool isReady
	{
		get{ return m_isReady; }
	}
	
	public void DestroyParticle()
	{
		Destroy (m_particles.gameObject);
	}

	private void OnDestroy()
	{
		// Guarded so the shared counter never drops below zero.
		if (MaskManager.needMask > 0)
		{
			MaskManager.needMask--;
		}
	}
}
