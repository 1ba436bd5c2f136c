/*
 * Draws the laser beam. While on, each Update casts 20 units along the object's local x axis
 * against the ragdoll and walls layers, places the hit particles and stretches the beam image to
 * the stop point. A Player hit sets the beam length and is reported to the owning LaserGun through
 * TryAttack. Otherwise a wall hit, except one named block(Clone), sets the length, and the wall
 * normal picks horizontal or vertical splash particles. LateUpdate trims the trail particles to
 * the last computed length, and TurnOn/TurnOff toggle the object and the trail; Init must supply
 * the gun before any Player hit.
 */
using UnityEngine;

public class LaserRay : MonoBehaviour {
    GameObject m_particles_holder;
    ParticleSystem m_particles_h;
    ParticleSystem m_particles_v;
    ParticleSystem m_particles_player = null;
    ParticleSystem m_trail;
	
	GameObject m_img;

    bool m_on = false;
    LaserGun m_laserGun;
	ParticleSystem.Particle[] m_Particles;
	public float m_width = 0.5f;

	float m_baseMul = 1f;
	float m_mul = 1f;

	float prevDistanceToPlayer;

    float oldNormal = 0f;

	void Start ()
	{
		DontDestroyOnLoad(this);
        m_particles_holder = transform.Find("part_holder").gameObject;
        m_trail = transform.Find("trail").GetComponent<ParticleSystem>();
		// Buffer sized to the trail's max particles so LateUpdate can read and write all of them
		// each frame.
		m_Particles = new ParticleSystem.Particle[m_trail.maxParticles];

        m_particles_h = m_particles_holder.transform.Find("part_h").GetComponent<ParticleSystem>();
        m_particles_v = m_particles_holder.transform.Find("part_v").GetComponent<ParticleSystem>();
        m_particles_player = transform.Find("part_player").GetComponent<ParticleSystem>();
		m_img = transform.Find("img").gameObject;
        // Starts hidden; LaserGun's Attack turns it on.
        TurnOff();
	}
	
	public void Init(LaserGun laserGun)
	{
		m_laserGun = laserGun;
	}	

	void Update()
	{
		if(!m_on) return;

		SetupVertices();
	}

	void SetupColors()
	{
		float mul = 1f;
		m_mul = mul;
		m_baseMul = m_mul;
	}

	void SetupVertices()
	{
		// Beam direction is the local +x axis expressed in world space.
		Vector2 dir = transform.TransformVector(new Vector2(1,0));
        int layerMask = 1 << LayerMask.NameToLayer("ragdoll");
        int layerMask2 = 1 << LayerMask.NameToLayer("walls");

        // The two casts are separate, so the ragdoll cast reports a Player whether or not a wall
        // lies in front of it.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, 20f, layerMask);
        RaycastHit2D hit2 = Physics2D.Raycast(transform.position, dir , 20f, layerMask2);

		float nAngle = 0f;
		float distance = 0f;
		float distanceToPlayer = 0f;

		bool inCollision = false;

		if(hit.collider && hit.collider.gameObject.tag == "Player")
		{
			inCollision = true;
			distanceToPlayer = hit.distance;
		}

        if (hit2.collider)
        {
            if (hit2.collider.gameObject.tag == "walls" || hit2.collider.gameObject.tag == "wallsForDisco")
            {
                if (hit2.collider.gameObject.name != "block(Clone)")
                {
                    distance = hit2.distance;
                    Vector3 n = transform.InverseTransformVector(hit2.normal);

					// Wall splash shows only when no Player is hit: a surface with nonzero normal
					// y plays part_h, one with nonzero normal x plays part_v, and oldNormal keeps
					// the last normal y so a change of surface restarts the effect.
					if(inCollision == false)
					{
						if(hit2.normal.y != 0)
						{
							if(oldNormal != hit2.normal.y)
						    	m_particles_h.Play();

							if(m_particles_v.isPlaying)
								m_particles_v.Stop();
							
							if(m_particles_h.isStopped)
								m_particles_h.Play();
						}
						
						if(hit2.normal.x != 0)
						{
							if(oldNormal != hit2.normal.y)
								m_particles_v.Play();

							if(m_particles_v.isStopped)
								m_particles_v.Play();
							
							if(m_particles_h.isPlaying)
								m_particles_h.Stop();
						}
						oldNormal = hit2.normal.y;
					}
  
                    nAngle = LightingSegment.GetAngle(n);
                    
                }
            }
        }


		// With no Player hit the beam runs 0.3 past the wall, e.g. a wall at 4 gives 4.3; with
		// neither hit the length is 0.3.
		if(distanceToPlayer == 0)
			distanceToPlayer = distance + 0.3f;

		prevDistanceToPlayer = distanceToPlayer;
		// Trail lifetime is 0.9 per unit of length, e.g. 4.3 gives 3.87.
		m_trail.startLifetime = distanceToPlayer * 0.9f;

			float angle = nAngle + transform.eulerAngles.z - 90;
	        // Both the splash holder and the player particles go to the beam end point.
	        Vector2 targetPos = dir * distanceToPlayer;
	        targetPos.x += transform.position.x;
	        targetPos.y += transform.position.y;

	        Vector2 playerPos = dir * distanceToPlayer;
	        playerPos.x += transform.position.x;
	        playerPos.y += transform.position.y;
			m_particles_player.transform.position = playerPos;

			m_particles_holder.transform.position = targetPos;

			if(inCollision)
			{
				if(m_particles_h.isPlaying)
					m_particles_h.Stop();

				if(m_particles_v.isPlaying)
					m_particles_v.Stop();
				
				if(m_particles_player.isStopped)
                	m_particles_player.Play();

                m_laserGun.TryAttack(hit.collider.gameObject.GetComponent<RagdollPart>(), distanceToPlayer);
			}
			else
			{
	            if(m_particles_player.isPlaying)
	                m_particles_player.Stop();
			}

			var localScale = m_img.transform.localScale;
			// Image y scale is the length minus the image's local x offset, e.g. length 4.3 with
			// offset 0.3 gives 4.0.
			m_img.transform.localScale = new Vector3(localScale.x, distanceToPlayer - m_img.transform.localPosition.x, localScale.z);
    }
 
    void LateUpdate()
    {
        int particlesNum = m_trail.GetParticles(m_Particles);
 
        if (particlesNum > 0)
        {
            for (int i = 0; i < particlesNum; ++i)
            {
				// Age is start minus remaining lifetime. A particle older than the last beam
				// length is expired, and any start lifetime below that length is raised to it;
				// e.g. with length 4.3, particles aged over 4.3 are removed.
				float life = m_Particles[i].startLifetime -  m_Particles[i].remainingLifetime;
            	if(life > prevDistanceToPlayer)
                	m_Particles[i].remainingLifetime = 0f;
					
				if(m_Particles[i].startLifetime < prevDistanceToPlayer)
					m_Particles[i].startLifetime = prevDistanceToPlayer;
            }
 
            m_trail.SetParticles(m_Particles, particlesNum);
        }
    }

    public void TurnOn()
    {
        m_on = true;
        gameObject.SetActive(true);

		if(m_trail && m_trail.isStopped)
            m_trail.Play();
    }

    public void TurnOff()
    {
        // Deactivating the object also halts Update and LateUpdate until TurnOn.
        m_on = false;
        gameObject.SetActive(false);

		if(m_trail && m_trail.isPlaying)
            m_trail.Stop();
    }
}
