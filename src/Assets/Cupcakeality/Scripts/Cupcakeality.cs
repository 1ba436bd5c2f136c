/*
 * Runs the cupcake finisher. After the floor sensor reports a landed body part, Update damps the
 * torso until it is nearly still, then shows the cake, rays and effects above the body and lets
 * the cake bob. An animation event calls Drop, which after 3.8 s makes the cake a falling dynamic
 * body and stops the bobbing, particles and rays. When the cake's sensor touches a body part,
 * CakeOnFloor breaks the ragdoll, sprays blood and briefly slows time, then shows the text and
 * plays the name sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cupcakeality : MonoBehaviour
{
    [SerializeField]
    private GameObject                   m_textPref;
    [SerializeField]
    private GameObject                   m_cake;
    [SerializeField]
    private GameObject                   m_cakeEffect;
    [SerializeField]
    private CupcakeRays                  m_rays;
    [SerializeField]
    private AudioClip                    m_name;
    private	bool						m_onFloor;
    private Rigidbody2D                  m_rigBody; // on cake
    private Rigidbody2D                  m_ragdollBody;
    private Animator                     m_cakeAnim;
    private bool                         m_isShow = false;
    private FatalityText                 m_text;
    private float                        m_posX = 0f;
     
    private List<ParticleSystem>         m_particles = new List<ParticleSystem>();

    void Start()
    {
        m_rigBody = m_cake.GetComponent<Rigidbody2D>();
        // The cake stays out of physics until DelayDrop enables it.
        m_rigBody.simulated = false;
        m_ragdollBody = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_0).rigidbody;
        m_cakeAnim = m_cake.GetComponentInChildren<Animator>();
        m_particles = new List<ParticleSystem>(m_cakeEffect.GetComponentsInChildren<ParticleSystem>());
        ShowCake(false);
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0f, 7f, 0f);
        m_text.endPoint = new Vector3(0f, 1f, 0f);
        transform.position = new Vector3(0f, 0f, 0f);
        // Start also opens the achievement if it is not yet open, increments fatality counter 71
        // and refreshes the background counters when that object exists.
        if (!GameSave.IsSteamAchievementOpened(GameSave.HM_All))
        {
			GameSave.OpenSteamAchievement(GameSave.HM_All, 0, 0, true, true);
        }

        GameSave.IncFatalityCounter(71);
        if (GameObject.Find("GameBackground"))
            GameObject.Find("GameBackground").GetComponent<GameBackground>().UpdateFatalityCounters();
    }

    private void		ShowCake(bool val)
    {
        m_isShow = val;
        m_cake.SetActive(val);
        m_cakeEffect.SetActive(val);
        m_rays.Show(val);
        // Showing plays the child audio 0.3 s later and moves the cake above the body.
        if (val)
        	transform.Find("audioSource").GetComponent<AudioSource>().PlayDelayed(0.3f);
        if (val)
        	SetPosition();
    }

	private void		SetPosition()
	{
        Vector3 pos = Game.instance.GetRagdollPos();
        // Only x comes from the ragdoll; y = 1 is the centre of the bobbing band in Update.
        pos.y = 1f;
        m_cake.transform.position = pos;
        m_posX = pos.x;
	}
	
	public void SetCakeOnFloor()
	{
		m_onFloor = true;
	}

    public void Drop()
    {
        StartCoroutine(DelayDrop());
    }

    IEnumerator DelayDrop()
    {
        yield return new WaitForSeconds(3.8f);
        	m_rigBody.simulated = true;
        	m_rigBody.bodyType = RigidbodyType2D.Dynamic;
        	m_rigBody.velocity = new Vector2(0, -50);
            // Clearing m_flyUpDown stops Update from moving the cake, leaving its motion to the
            // dynamic body.
            m_flyUpDown = false;
            m_particles.ForEach(x =>
            {
                x.Stop();
            });
            m_rays.Show(false);
    }

    private bool m_flyUpDown = true;
    private float speed = 0.3f;

    void Update()
    {
        if (m_flyUpDown)
        {
            Transform trans = m_cake.transform;
            // The cake bobs between y 0.9 and 1.1 at 0.3 units per second, flipping the sign of
            // speed when it leaves the band.
            if (trans.position.y > (1 + 0.1f))
                speed = (-1.0f) * speed;
            else if (trans.position.y < (1 - 0.1f))
                speed = Mathf.Abs(speed);
            trans.position = new Vector3(trans.position.x,
                                            trans.position.y + speed * Time.deltaTime, trans.position.z);
        }
        UpdateOnFloor();
        m_text.Update();
    }

    void LateUpdate()
    {
    }
    private void	UpdateOnFloor()
    {
    	// Once the cake is shown this returns at once, so the damping runs only before the cake
    	// appears.
    	if (m_isShow)
    		return;
    	if (m_onFloor)
    	{
    		// Velocity is scaled by 0.7 each frame and zeroed at 0.1 or below; ignoring other
    		// forces, 2 drops below 0.1 after nine frames, and the frame after that shows the
    		// cake.
    		if (m_ragdollBody.velocity.magnitude > 0.1f)
    		{
    			Vector3 velocity = m_ragdollBody.velocity;
    			velocity *= 0.7f;
                if (velocity.magnitude <= 0.1f)
                    velocity = Vector3.zero;
    			m_ragdollBody.velocity = velocity;
    		}
    		else
    		{
    			ShowCake(true);
    		}
    	}
    }


    public void CakeOnFloor()
    {
        // Repeat calls are blocked only once SlowTime has created the text; the sensor's own flag
        // stops repeats before that.
        if (!m_text.isCreated)
        {
            gameObject.layer = LayerMask.NameToLayer("fatality");
            m_cakeAnim.SetTrigger("bounce");
            // The break impulse comes from 0.3 below the torso, and five blood decals land within
            // 0.3 to either side of it.
            Vector3 boomPoint = m_ragdollBody.transform.position - new Vector3(0f, 0.3f, 0f);
			Game.instance.GetRagdoll().BreakApartWithImpulse(boomPoint, 2, 1f);
			for (int i = 0; i < 5; ++i)
			{
				DecalManager.instance.SpawnAllBlood(null, m_ragdollBody.transform.position + new Vector3(Random.Range(-0.3f, 0.3f), 0), Vector3.up, 1.5f, true, true);
			}
			StartCoroutine(SlowTime());
        }
    }
	
	IEnumerator SlowTime()
	{
	    // Quarter speed for 0.5 s, then normal speed; after another 0.5 s the text is created and
	    // the name sound plays.
	    Game.instance.SetSpeed(0.25f);
	    yield return new WaitForSeconds(0.5f);
	        Game.instance.SetSpeed(1.0f);
	    yield return new WaitForSeconds(0.5f);
	    	m_text.Create();
	        transform.Find("nameAudioSource").GetComponent<AudioSource>().Play();
	    
	}

    void OnDestroy()
    {
        StopAllCoroutines();    
    }
}
