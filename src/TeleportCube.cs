/*
 * A physics cube that caps its own speed every frame and, on striking a living ragdoll part tagged
 * Player, spawns an explosion, deals area damage and impulse to that part's ragdoll, and removes
 * itself. If the ragdoll reference from Start is still missing at collision time, it is looked up
 * again by object name.
 */
using UnityEngine;

public class TeleportCube:MonoBehaviour
{
	public GameObject m_explotionPrefab;

	private Rigidbody2D m_body;
	private Ragdoll m_ragdoll;

	public float m_maxSpeed = 10f;
	public float m_damageRadius = 1.5f;
	public float m_impulse = 5f;
	public float m_damage = 10f;


    private void Start() 
	{
		gameObject.name = "cube";
		m_body = GetComponent<Rigidbody2D>();
		m_ragdoll = Game.instance.GetRagdoll();
	}

	private void Update()
	{
		Vector2 vel = m_body.velocity;
		
		// Example: velocity (12, 16) has magnitude 20; with m_maxSpeed 10 it is rescaled to (6,
		// 8), keeping its direction.
		if(vel.magnitude > m_maxSpeed)
		{
			vel.Normalize();
			vel *= m_maxSpeed;
			
			m_body.velocity = vel;
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if(m_ragdoll == null)
		{
			m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();
			
			if(m_ragdoll == null)
			{
				return;
			}
		}

		if(coll.gameObject.tag == "Player")
		{
			RagdollPart part = coll.gameObject.GetComponent<RagdollPart>();

			if(! part.isDead)
			{
				GameObject explotion = GameObject.Instantiate(m_explotionPrefab, transform.position, new Quaternion()) as GameObject;

                Functions.ExplotionDamageAndImpulse(part.GetRagdoll(), gameObject.transform.position, m_damageRadius, m_impulse, m_damage, CollisiongLayer.Enemies);
                Object.Destroy(gameObject);
				
				if(m_ragdoll.isDead())
				{
					Functions.ChangeLayer(explotion, "fatality");
				}

                SoundManager.PlayTeleportCubeExplosion(1f);
			}
		}
	}
}
