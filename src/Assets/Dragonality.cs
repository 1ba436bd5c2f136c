/*
 * Stages a dragon fatality. Once a ragdoll part of type 6, 7 or 8 enters this object's trigger,
 * the dragon is placed 25 units to one side of the ragdoll at height 7 and the fire or frost
 * effects start. Update then steers the dragon toward the ragdoll until it starts the eat
 * animation, turns it toward an exit point, shows the fatality text and deactivates it on arrival.
 * DragonalityAnim relays StartHideBody, StartChew and FlyAway into this class from child objects.
 * The flags m_flyingToRagdoll, m_flyingAway, m_needRotate and m_eating carry the flight from stage
 * to stage, and Start must run first because it fetches the ragdoll, the text and the audio
 * sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dragonality : MonoBehaviour
{
	[SerializeField]
	GameObject m_textPref;
	[SerializeField]
	GameObject m_dragon;
	[SerializeField]
	float m_speed=0.5f;
	int m_type;
	Ragdoll m_ragdoll;
    bool m_flyingToRagdoll;
    bool m_flyingAway;
    bool m_needRotate;
    bool m_eating;
	bool m_hidingBody;
	/// <summary>
	/// Set on the first qualifying trigger hit, so the launch in OnTriggerEnter2D happens only
	/// once.
	/// </summary>
	bool m_onFloor;
	/// <summary>
	/// Fade duration in seconds for swallowed parts; each frame alpha drops by deltaTime divided by
	/// this value.
	/// </summary>
	float m_hidingTime=0.1f;
	//parts of body in dragon mouth
	List<RagdollPart> m_partInMouth = new List<RagdollPart>();
	AudioSource m_audioSource;
	AudioSource m_audioSource_loop;

	//text
	FatalityText m_text;

	//pos offset
	float m_ragPosOffset=10;
	/// <summary>
	/// Horizontal distance from the ragdoll that the dragon aims at; Start copies m_ragPosOffset
	/// here and UpdateFly shrinks it over time.
	/// </summary>
	float m_currRagPosOffset=4;
	//drums volume
	float m_drumsVolume=1;
	bool m_decDrumsVolume=false;

	//for angular
	float m_addAngle=0;
	private void Start()
	{
		m_ragdoll = Game.instance.GetRagdoll();

		transform.position = Vector3.zero;
        // Initial placement only; OnTriggerEnter2D places the dragon again on the side facing away
        // from the ragdoll.
        m_dragon.transform.position = new Vector3(m_ragdoll.GetPos().x+25f, 7f, 0f);

		m_currRagPosOffset = m_ragPosOffset;
		
		m_text = new FatalityText(m_textPref);
		m_text.startPos = new Vector3(0f, 7f, 0f);
		m_text.endPoint = new Vector3(0f, 1f, 0f);

		m_audioSource = transform.Find("dragon/audioSource").GetComponent<AudioSource>();
		m_audioSource_loop = transform.Find("audioSource_loop").GetComponent<AudioSource>();

		SoundManager.PlaySoundWeapon(m_audioSource_loop,WeaponSoundType.DRAGON_DRUMS,1f,false,false);
		MusicController._FadeGameMusic();
	}

    private void Update()
    {
		UpdateFly();
		UpdateHideBodyInMouth();
        m_text.Update();

		if(m_decDrumsVolume)
		{
			// Each second the volume loses 75% of its current value, so it fades exponentially;
			// after about one second roughly 0.47 of the volume remains.
			m_drumsVolume -= m_drumsVolume*0.75f*Time.deltaTime;
			if(m_drumsVolume<0)
			{
				m_drumsVolume = 0;
				m_decDrumsVolume = false;
			}
			m_audioSource_loop.volume = m_drumsVolume;
		}
    }
	public void SetDragon(int type)
	{
		m_type = type;
		// Type 54 shows the fire child and any other value shows the frost child; StartHideBody
		// uses the same test to pick the mouth sensor.
		if(type==54)
		{
			m_dragon.transform.Find("fire").gameObject.SetActive(true);
			m_dragon.transform.Find("frost").gameObject.SetActive(false);
		}
		else
		{
			m_dragon.transform.Find("fire").gameObject.SetActive(false);
			m_dragon.transform.Find("frost").gameObject.SetActive(true);
		}
	}
	public void FlyAway()
	{
		// Clearing this flag lets UpdateFly call Eat again if the dragon is still approaching and
		// within range.
		m_eating=false;
    }
	public void StartChew()
	{
		StartCoroutine(Chew());
	}
	public void StartHideBody()
	{
		BoxCollider2D sensorInMouth = null;
		if(m_type==54)
		{
			sensorInMouth = m_dragon.transform.Find("fire/fire_dragon_anim/phys/sensorInsensorInMouth").GetComponent<BoxCollider2D>();
		}
		else
		{
			sensorInMouth = m_dragon.transform.Find("frost/frost_dragon_anim/phys/sensorInsensorInMouth").GetComponent<BoxCollider2D>();
		}

		// Only parts whose position lies inside the sensor's bounds at the moment of this call are
		// swallowed.
		for(int i=0; i< m_ragdoll.allPart.Count; i++)
		{
			if(sensorInMouth.bounds.Contains(m_ragdoll.allPart[i].GetPosition()))
			{
				m_partInMouth.Add(m_ragdoll.allPart[i]);
			}
		}

		m_hidingBody = true;
		m_ragdoll.HideNumber();
	}
	private void UpdateHideBodyInMouth()
	{
		if(m_hidingBody==true)
		{
			bool inOne = false;
			for(int i=0; i<m_partInMouth.Count; i++)
			{
				//Get all sprites of part
				SpriteRenderer[] sprites = m_partInMouth[i].GetComponentsInChildren<SpriteRenderer>();
				// Because this tests the Animator, the effects on each part are stopped only once,
				// on its first fade frame.
				if(m_partInMouth[i].GetComponent<Animator>().enabled==true)
				{
					m_partInMouth[i].GetComponent<Animator>().enabled = false;
					m_partInMouth[i].StopBurn();
					m_partInMouth[i].StopShock();
					m_partInMouth[i].inWeb = false;
					m_partInMouth[i].StopFreez();
					m_partInMouth[i].StopAcid();
				}
				for(int n=0; n<sprites.Length; n++)
				{
					Color col = sprites[n].color;
					// With m_hidingTime at 0.1 and a 0.02 s frame, alpha drops by 0.2 per frame
					// and reaches zero after five frames.
					col.a -= Time.deltaTime/m_hidingTime;
					if(col.a <= 0)
					{
						col.a = 0;
						m_hidingBody = false;
						inOne = true;
					}
					sprites[n].color = col;
				}
			}
			// As soon as any sprite reaches zero, every sprite of every swallowed part is forced
			// to zero, so they vanish together and the fade ends.
			if(inOne==true)
			{
				for(int i=0; i<m_partInMouth.Count; i++)
				{
					//Get all sprites of part
					SpriteRenderer[] sprites = m_partInMouth[i].GetComponentsInChildren<SpriteRenderer>();
					for(int n=0; n<sprites.Length; n++)
					{
						Color col = sprites[n].color;
						col.a = 0;
						sprites[n].color = col;
					}
				}
			}
		}
	}	
	private IEnumerator Chew()
	{
		int count = 10;
		m_ragdoll.BreakApart();
		// Ten blood sprays around the ragdoll position, each offset by up to 0.3 units on x and y.
		for(int i=0; i<10; i++)
		{
			DecalManager.instance.SpawnAllBlood(null,m_ragdoll.GetPos()+new Vector3(Random.Range(-0.3f,0.3f),Random.Range(-0.3f,0.3f)), Vector3.up,2, true,true);
		}
		List<RagdollPart> parts = new List<RagdollPart>();
		parts.Add(m_ragdoll.GetPartByType(6));
		parts.Add(m_ragdoll.GetPartByType(7));
		parts.Add(m_ragdoll.GetPartByType(8));
		// Ten impulse rounds 0.05 s apart, about half a second in all; each impulse is a random
		// unit direction divided by 5, so it has length 0.2.
		while(count>0)
		{
			count--;
			for(int i=0; i<parts.Count; i++)
			{
				parts[i].SetImpuls(Random.rotation * Vector3.right/5f);
			}
			yield return new WaitForSeconds(0.05f);
		}
		// The drum fade starts three seconds after the chewing ends.
		yield return new WaitForSeconds(3f);
		m_decDrumsVolume = true;
	}
	private void UpdateFly()
    {
		m_addAngle += (Time.deltaTime*(90f/180f)*Mathf.PI);
		m_addAngle*=0.1f;
		if (m_flyingToRagdoll)
        {
			Vector3 targetPos;
			targetPos = new Vector3();
			// Each second the offset shrinks by a quarter of m_ragPosOffset: starting from 10, it
			// loses 2.5 per second and reaches 0 after four seconds.
			targetPos.x = m_currRagPosOffset - (m_ragPosOffset*Time.deltaTime/4f);
			m_currRagPosOffset = targetPos.x;
			targetPos.x *= m_dragon.transform.localScale.x;
			// Mirroring by the dragon's x scale and then clamping keeps the target from crossing
			// to the far side of the ragdoll; with scale 1, an offset of -0.5 becomes 0.
			if(m_dragon.transform.localScale.x>0)
			{
				if(targetPos.x<0)
				{
					targetPos.x = 0;
				}
			}
			else
			{
				if(targetPos.x>0)
				{
					targetPos.x = 0;
				}
			}

            Vector3 vec = (m_ragdoll.GetPos()+targetPos) - m_dragon.transform.position;
			Debug.DrawLine(m_dragon.transform.position,m_ragdoll.GetPos()+targetPos);
			// With x scale 1 the negative right axis points along the direction of travel; with -1
			// the right axis does.
			m_dragon.transform.right = (-vec.normalized*m_dragon.transform.localScale.x);
            m_dragon.transform.position += vec.normalized * m_speed * Time.deltaTime;

			// This point lies three local units along the dragon's negative x axis. Eating starts
			// when it is within 3 units of the ragdoll, and within 0.5 units the dragon switches
			// to flying away.
			Vector3 pos = m_dragon.transform.TransformPoint(new Vector3(-3,0,0));
            if (!m_eating && Vector3.Distance(m_ragdoll.GetPos(),pos) <= 3)
			{
				Eat();
			}
            if (Vector3.Distance(m_ragdoll.GetPos(),pos) < 0.5f)
			{
				m_flyingToRagdoll=false;
				m_flyingAway=true;
				m_needRotate=true;
			}
		}
        if (m_flyingAway)
        {
            // The exit point lies 35 units from the origin, on the side given by the dragon's x
            // scale.
            Vector3 farPoint = new Vector3(-35*m_dragon.transform.localScale.x, 0f, 0f);
			Debug.DrawLine(m_dragon.transform.position,farPoint);
			if(m_needRotate)
			{
				// The dragon turns at 50 degrees per second, in a direction set by the x scale,
				// until the angle comparison shows it facing the exit point; only then does it
				// show the text and play the fatality name, once.
				float angle = HandyFunctions.AngleBetweenVector(m_dragon.transform.position, farPoint - m_dragon.transform.position);
				float angle2 = HandyFunctions.AngleBetweenVector(m_dragon.transform.position, -m_dragon.transform.right * m_dragon.transform.localScale.x);
				bool needRotate = false;
				if(m_dragon.transform.localScale.x>0)
					needRotate = angle-angle2<0;
				else
					needRotate = angle-angle2>0;
				if(needRotate)
				{
					m_dragon.transform.right = Quaternion.Euler(new Vector3(0,0,-50*Time.deltaTime*m_dragon.transform.localScale.x)) * m_dragon.transform.right;
				}
				else
				{
					m_needRotate = false;
					m_text.Create();
					FatalityName.instance.PlayFatalityName(WeaponManager.WEAPON_M_DRAGON_FIRE);
				}
			}

            m_dragon.transform.position += -m_dragon.transform.right * m_dragon.transform.localScale.x * m_speed * Time.deltaTime;

            // Within 0.5 units of the exit point the dragon object is deactivated and the flight
            // ends.
            if (Vector3.Distance(farPoint, m_dragon.transform.position) < 0.5f)
            {
                m_flyingAway = false;
                m_dragon.SetActive(false);
            }
        }
	}
    private void Eat()
    {
		m_eating = true;
        m_dragon.GetComponentInChildren<Animator>().SetTrigger("eat");
    }
	//checkes if ragdoll is hit by body part
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if(m_onFloor==true)
			return;
        if (collision.tag == "Player")
        {
            if(collision.GetComponent<RagdollPart>().GetPartType()==6 || collision.GetComponent<RagdollPart>().GetPartType()==7 || collision.GetComponent<RagdollPart>().GetPartType()==8)
			{
				
				m_onFloor = true;
				m_flyingToRagdoll=true;
                // If the ragdoll is left of zero, the dragon starts 25 units to its right;
                // otherwise it starts 25 units to its left, mirrored with x scale -1.
                if (m_ragdoll.GetPos().x < 0)
                    m_dragon.transform.position = new Vector3(m_ragdoll.GetPos().x + 25f, 7f, 0f);
                else
                {
                    m_dragon.transform.position = new Vector3(m_ragdoll.GetPos().x - 25f, 7f, 0f);
					m_dragon.transform.localScale = new Vector3(-1f,1f,1f);
				}
					

				//Burn or freez ragdoll
				if(m_type==WeaponManager.WEAPON_M_DRAGON_FIRE)
				{
					transform.Find("fire").gameObject.SetActive(true);
					m_dragon.transform.Find("fire/fire_dragon_anim/head/particles").gameObject.SetActive(true);
					Game.instance.GetRagdoll().StartBurn();
				}
				else
				{
					transform.Find("frost").gameObject.SetActive(true);
					m_dragon.transform.Find("frost/frost_dragon_anim/head/particles").gameObject.SetActive(true);
					Game.instance.GetRagdoll().FreezAllParts(0f,false);
				}
				
				//Play roar sound
				StartCoroutine(PlayDragonRoar());
            }
        }
	}
	IEnumerator PlayDragonRoar()
	{
		// The roar plays one second after the attack starts.
		yield return new WaitForSeconds(1f);
		SoundManager.PlaySoundWeapon(m_audioSource,WeaponSoundType.DRAGON_ROAR,1f,false,true);
	}
	private void OnDestroy()
	{
		// m_text is created in Start, so Start must have run before this object is destroyed.
		m_text.Destroy();
		StopAllCoroutines();
	}
}
