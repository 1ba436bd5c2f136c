/*
 * Runs a weapon that pulls tagged bodies toward a centre, damages ragdoll parts on a timer, and
 * then recharges. Two child BlackholeSensor triggers feed bodies into AddRigidBody and
 * RemoveRigidBody. When a body is accepted while the weapon is ready, the state moves to attack.
 * Update then grows the mesh displacement, pulls every captured body each frame and deals damage
 * every m_maxDamageDelay seconds until MAX_ACTIVE_TIME passes. Reload then releases all bodies,
 * counts one use and shrinks the displacement, returning to ready only while fewer than
 * MAX_ATTACKS uses are spent. m_bodies is shared by the sensors, the pull, the damage pass and
 * StopSuck.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blackhole : BaseWeapon
{
    public GameObject m_blackholeRayPrefab;

	private BlackholeSensor m_sensor;


	/// <summary>
	/// Captured bodies. Each one has gravityScale 0 and drag m_drag while listed, and both are
	/// restored by RemoveRigidBody or StopSuck.
	/// </summary>
	private List<Rigidbody2D> m_bodies = new List<Rigidbody2D>();
	private bool m_inAttack;
	private float m_currDamageDelay;
	/// <summary>
	/// Counts finished attacks on entry to reload. Once it reaches MAX_ATTACKS, reload never
	/// returns to ready until ResetForBuildingMode zeroes it.
	/// </summary>
	private int m_attacks = 0;
	private float m_activeTime = 0.0f;
	private float m_reloadTime = 0.0f;
	private const int S_ATTACK = 1;
	private const int S_RELOAD = 2;
	private const int S_READY = 3;
	/// <summary>
	/// Displacement grows at 0.1 per second during attack, so it reaches this cap after about 0.07
	/// seconds.
	/// </summary>
	public const float MAX_DISPLACEMENT = 0.007f;
	private float m_currDisplacement;
	private int m_blackholeState;
	public float MAX_ACTIVE_TIME = 5.0f;
	public float MAX_RELOAD_TIME = 5.0f;
	public int MAX_ATTACKS = 3;

	/// <summary>
	/// With blackholeMass 10000000 and part mass 1 the numerator is 6670, so the pull hits its cap
	/// of 10 at any distance under about 25.8 units.
	/// </summary>
	private const float gravityConstant = 0.000667f;
	private const float ragdollPartMass = 1.0f;
	public int blackholeMass = 10000000;
	public float m_drag = 1.0f;
	public float m_maxDamageDelay = 0.5f;
	private Animator m_anim;

	private GameObject m_gravityCenter;
	private GameObject m_mesh;
	private BlackholeMesh m_blackholeMesh;

    private List<GameObject> m_rays = new List<GameObject>();
    private GameObject m_raysHolder;

	private AudioReverbZone _reverbZone;
	private CircleProgressor m_progressor;

	protected override void Start()
	{
		base.Start();

		m_sensor = transform.Find("physics_sensor").GetComponent<BlackholeSensor>();
		m_sensor.Init (this);

		transform.Find ("physics_sensor2").GetComponent<BlackholeSensor> ().Init (this);
		
		m_needFollowRagdollParts = false;
		m_blackholeState = S_READY;
		m_anim = transform.Find("black_hole_animation").GetComponent<Animator>();
		m_gravityCenter = transform.Find("radius_renderer").gameObject;
		m_mesh = transform.Find("mesh").gameObject;
		m_reloadTime = MAX_RELOAD_TIME;
		m_blackholeMesh = transform.Find("mesh").GetComponent<BlackholeMesh>();
		m_mesh.SetActive(false);

		m_progressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();
		ResetProgressorLayer();

        m_raysHolder = transform.Find("rays_holder").gameObject;
        // Two ray instances are parented to rays_holder and centred locally; TurnOnRays and
        // TurnOffRays only touch them at level 2.
        for (int i = 0; i < 2; i++)
        {
            GameObject ray = Instantiate(m_blackholeRayPrefab, new Vector3(0, 0, 0), new Quaternion(0, 0, i * 180, 0), m_raysHolder.transform);
            m_rays.Add(ray);
            ray.transform.localPosition = new Vector3(0, 0, 0);
        }
		
		_reverbZone = GetComponentInChildren<AudioReverbZone> ();
		if (_reverbZone != null)
			_reverbZone.enabled = false;

	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
 
		// Game mode 3 forces level 1, so the damage boost below is skipped there.
		if (GameMode.GetGameMode() == 3)
			m_lvl = 1;
		
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                // For example, base damage 4 gives 6 per tick at level 2; level 1 keeps m_damage
                // as it is.
                m_damage = m_baseDamage * 1.5f;
                break;
        }

		m_grid.SetZonesVisible(true);
	}

	protected override void Update()
	{
		switch (m_blackholeState) 
		{
		case S_RELOAD:
			m_reloadTime += Time.deltaTime;
			// Displacement shrinks at 0.1 per second, and the mesh is hidden once it reaches zero.
			m_currDisplacement -= Time.deltaTime * 0.1f;
			if (m_currDisplacement < 0)
			{
				m_currDisplacement = 0;
				m_mesh.SetActive(false);
			}
			m_blackholeMesh.SetDisplacement(m_currDisplacement);
			// Both the timer and the use count must allow a return to ready.
			if (m_reloadTime > MAX_RELOAD_TIME && m_attacks<MAX_ATTACKS)
			{
				ChangeBlackholeState(S_READY);
			}
				
			break;
		case S_READY:
			break;
		case S_ATTACK:
			m_activeTime	+=	Time.deltaTime;
			m_currDisplacement += Time.deltaTime * 0.10f;
			m_currDamageDelay   += Time.deltaTime;
			// During a fatality, attack only advances its timers: no clamp, damage or pull is
			// applied.
			if (Game.state == "fatality")
			{
				if (m_activeTime > MAX_ACTIVE_TIME)
				{
					ChangeBlackholeState(S_RELOAD);
				}
				return;
			}
			if (m_currDisplacement > MAX_DISPLACEMENT)
				m_currDisplacement = MAX_DISPLACEMENT;
			// ChangeBlackholeState starts this timer at m_maxDamageDelay, so damage lands on the
			// first attack frame.
			if (m_currDamageDelay > m_maxDamageDelay)
			{
				m_currDamageDelay = 0;
				DealDamageToAllParts();
			}
			m_blackholeMesh.SetDisplacement(m_currDisplacement);
			UpdateSuck();
			if (m_activeTime > MAX_ACTIVE_TIME)
			{
				ChangeBlackholeState(S_RELOAD);
			}
			break;
		}
	}

	/// <summary>
	/// Passing _withoutAttack as true enters reload without counting a use, which
	/// ResetForBuildingMode relies on.
	/// </summary>
	private void ChangeBlackholeState(int newState, bool _withoutAttack = false)
	{
		m_blackholeState = newState;
		switch (m_blackholeState) 
		{
		case S_RELOAD:
			StopSuck();
			
			// The end sound plays only if an attack was actually running.
			if (m_inAttack)
				SetActiveIdleSound(false);
			m_inAttack = false;
			m_reloadTime = 0;
			m_anim.SetBool("active",false);
            TurnOffRays();
			if (!_withoutAttack)
				m_attacks++;
				
			if (m_attacks == MAX_ATTACKS)
			{
				Achievement47.Progress();
			}

			// The progressor shows remaining uses. For example, with MAX_ATTACKS 3, it shows 2 of
			// 3 after the first attack.
			m_progressor.SetVals(MAX_ATTACKS - m_attacks, MAX_ATTACKS);
			break;
		case S_READY:
			break;
		case S_ATTACK:
			m_anim.SetBool("active",true);
            TurnOnRays();
			m_activeTime = 0;
			m_currDamageDelay = m_maxDamageDelay;
			Achievement30.AddActivation(Time.time);
			Achievement78.Progress(m_gridElement.GetWeaponType());

			break;
		}
	}

	public void AddRigidBody(Rigidbody2D body, bool turnOn = true)
	{
		// Because && binds first, this reads (ready and turnOn) or attack. Bodies the sensor flags
		// with turnOn false can join a running attack but cannot start one, and nothing is
		// accepted during reload.
		if (m_blackholeState == S_READY && turnOn || m_blackholeState == S_ATTACK)
		{

			// m_inAttack ensures the attack, its state change and its sound start only once until
			// reload clears the flag.
			if (!m_inAttack)
			{
				m_inAttack = true;
				m_activeTime = 0;
				ChangeBlackholeState(S_ATTACK);
				SetActiveIdleSound(true);
			}

			// Both sensors can report the same body, so duplicates are ignored.
			if (body != null && !m_bodies.Contains(body))
			{
				m_bodies.Add(body);
				body.gravityScale = 0;
				body.drag = m_drag;
				MonstroSensor monstro = body.gameObject.GetComponent<MonstroSensor>();
				if (monstro)
				{
					Achievement105.Progress();
				}

				Suriken s = body.GetComponent<Suriken>();
				if (s)
					Achievement67.Progress();
			}
		}
	}

	public void RemoveRigidBody(Rigidbody2D body)
	{
		// Physics is restored only for a body that was listed and still exists.
		if (m_bodies.Remove(body) && body != null)
		{
			body.gravityScale = 1;
			body.drag = 0;
		}
	}

	private void DealDamageToAllParts()
	{
		float damage = 0;
		int countRemoveBodies = m_bodies.Count;
		if (m_bodies.Count > 0)
		{
			Rigidbody2D body;
			RagdollPart part;
			for (int i = 0; i < m_bodies.Count;i++)
			{
				body = m_bodies[i];
				// Destroyed bodies are handed to RemoveRigidBody to drop them from the list.
				if (body == null)
				{
					RemoveRigidBody(body);
				}
				else
				{
					part = body.GetComponent<RagdollPart>();
					if (part)
					{
						damage += part.GetRagdoll().DealDamage(part.GetPartType(), m_damage, m_gridElement.GetWeaponType(), new Vector2(0.0f,0.0f), false, gameObject, 0);
					    // Integer division makes this true only for i 0, 1 and 2, so blood spawns
					    // for the first three listed bodies.
					    if(i/3==0){
					        Vector3 dir;
					        dir=new Vector3();
					        dir=LightingSegment.SetAngle(dir, Random.Range(0,360));
					        Game.instance.decalManager.SpawnAllBlood(part,part.transform.position,dir,1.3f,true,true);
					        }
					}
				}
			}
		}

		// A dead ragdoll outside mode 3 resets m_activeTime, extending the attack, and moves the
		// animation to the fatality layer.
		if (m_ragdoll != null && m_ragdoll.isDead() && GameMode.GetGameMode() != 3)
		{
			m_activeTime = 0;
			Functions.ChangeLayer(m_anim.gameObject,"fatality");
		}

	}

	public void UpdateSuck()
	{
		int len = m_bodies.Count;
		if (len>0)
		{
			Rigidbody2D body;
			float dist;
			float gravity;
			Vector2 dir;
			Vector2 vec;
			// Scaling by 60 times deltaTime keeps the pull per second the same at any frame rate
			// as at 60 fps.
			float mult = Time.deltaTime*60.0f;
	        for (int i = 0; i < m_bodies.Count; i++)
	        {
	        	body = m_bodies[i];
				if (body == null)
				{
					RemoveRigidBody(body);
				}
				else
				{
					dist = (m_gravityCenter.transform.position - body.transform.position).magnitude;
	        		// For example, at distance 50 gravity is 6670/2500, about 2.67, giving an
	        		// impulse of about 0.13 at 60 fps. At distance 10 it would be 66.7, so it is
	        		// capped to 10 and gives 0.5.
	        		gravity = gravityConstant * blackholeMass * ragdollPartMass / (dist * dist);
	        		if (gravity>10.0f)
	        			gravity = 10.0f;
	        		dir = (m_gravityCenter.transform.position - body.transform.position).normalized;
	        		vec = dir  * gravity * mult;
	        		body.AddForce(vec/20,ForceMode2D.Impulse);
	        		body.AddTorque(1.0f);
				}
	        }
		}
	}

	public void StopSuck()
	{
		// Releases every captured body, empties the list, clears the ragdoll's in-blackhole flag
		// and resets that achievement's progress.
		foreach(Rigidbody2D b in m_bodies)
		{
			if(b != null){
				b.gravityScale = 1;
				b.drag = 0;
			}
		}
		m_bodies.Clear();
		Ragdoll r = Game.instance.GetRagdoll();
		if (r)
			r.SetInBlackhole(false);

		Achievement105.Reset();
	}

	protected override void Attack(RagdollPart _part, float distance)
	{
		Shot(_part,distance);
		OnShot(_part, distance);
		
	}

	protected override void ResetForBuildingMode()
	{
		m_mesh.SetActive(false);
        m_raysHolder.SetActive(false);
		StopSuck();
		if(Game.state != "fatality")
		{
			// Outside a fatality, the weapon is forced into reload without counting a use, and the
			// timer is filled so the next Update returns to ready.
			ChangeBlackholeState(S_RELOAD, true);
			m_reloadTime = MAX_RELOAD_TIME;
		}
		// This overwrites the value ChangeBlackholeState just wrote from the old m_attacks, which
		// is only zeroed on the next line.
		m_progressor.SetVals(MAX_ATTACKS, MAX_ATTACKS);
		m_attacks = 0;
		SetActiveIdleSound(false);
		if(Game.state != "fatality" && m_anim.gameObject.layer != LayerMask.NameToLayer("Default"))
		{
			Functions.ChangeLayer(m_anim.gameObject, "Default");
		}
	}

	protected override void ResetForPlayMode()
    {
        // Only level 2 shows the ray holder, and its rays start switched off.
        if (m_lvl == 2)
        {
            m_raysHolder.SetActive(true);
            TurnOffRays();
        }
	}

    private void TurnOnRays()
    {
        if (m_lvl == 2)
            for (int i = 0; i < m_rays.Count; i++)
            {
                m_rays[i].GetComponent<BlackholeRay>().TurnOn();
            }
    }

    private void TurnOffRays()
    {
        if (m_lvl == 2)
            for (int i = 0; i < m_rays.Count; i++)
            {
                m_rays[i].GetComponent<BlackholeRay>().TurnOff();
            }
    }
     public void SetActiveIdleSound(bool value)
    {
        // Turning on sets the looping idle sound, plays the start sound and enables reverb.
        // Turning off plays the end sound only if something was playing.
        if (value)
        {
            if (_audioSource != null)
            {
                SoundManager.SetIdleSound(
                _audioSource,
                WeaponSoundType.BLACKHOLE_IDLE,
                1,
                true);
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BLACKHOLE_START, 0.7f);
            }
			if(_reverbZone!=null)
				_reverbZone.enabled = true;
        }
        else
        {
            if (_audioSource != null && _audioSource.isPlaying)
            {
                _audioSource.Stop();
                SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.BLACKHOLE_END, 0.7f);
            }
			if(_reverbZone!=null)
				_reverbZone.enabled = false;
        }
    } 
     
	public override void SetProgressorLayer(string _layerName)
	{ 
		base.SetProgressorLayer(_layerName); 
		transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer( _layerName, m_progressorOrderInLayer); 
		
	}
	public override void ResetProgressorLayer()
	{	
		base.ResetProgressorLayer();
		// While m_isInMouse is set, the progressor keeps its current layer.
		if (m_isInMouse)
			return; 
		m_progressor.SetLayer (m_progressorLayer, m_progressorOrderInLayer);
		
	} 
     
}
