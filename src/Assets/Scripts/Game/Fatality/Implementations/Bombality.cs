/*
 * Runs a rocket fatality. An aim marker glides toward the ragdoll and then keeps tracking its main
 * body while the rocket plays its intro. Once the rocket's AttackEnded child reports it has ended,
 * the rocket turns toward the body and flies at it. Touching the main body calls Boom, which
 * spawns the nuclear explosion, shatters the ragdoll under a fading flash, and schedules timed
 * coroutines for the mushroom, a short slowdown and the text. The text step stops the explosion
 * particles and fires nine small blasts over the text before the fatality name plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class Bombality : MonoBehaviour
{
	[SerializeField] private GameObject 	m_textPref = null;
	[SerializeField] private GameObject 	m_explosion = null;
	[SerializeField] private GameObject 	m_nuclearExplosion = null;
	[SerializeField] private GameObject 	m_aimPref = null;

	private AttackEnded 					m_attackEnded;

	private GameObject  					m_mainBody;
	private Ragdoll     					m_ragdoll;
	
	/// <summary>
	/// Distance in world units the aim marker moves per frame in GoToTarget, so its on-screen speed
	/// follows the frame rate.
	/// </summary>
	private float       					m_aimSpeed = 0.2f;

	private Vector3     					m_aimPos = Vector3.zero;
	private Vector3    						m_aimTarget = Vector3.zero;

	private Vector3 						m_direction;

	private GameObject  					m_aim;
	private GameObject  					m_target;

	/// <summary>
	/// Set once the aim has retargeted to the main body; GoToTarget only triggers the aim's
	/// onTarget animation after this.
	/// </summary>
	private bool        					m_aimToRagdoll;
    /// <summary>
    /// Guards the onTarget trigger so it fires once, even though the aim keeps retargeting every
    /// 0.2 s.
    /// </summary>
    private bool                            m_aimLookAtRagdoll;

	private GameObject						m_mashroom;
	private GameObject						m_floorPart;
	private GameObject						m_middlePart;
	private GameObject     					m_flash;

    private bool 							m_showed;

	/// <summary>
	/// Set by HideFlash after 0.3 s to end ShowFlash's fade-in loop, so the two loops stop
	/// competing over the alpha.
	/// </summary>
	private bool 							m_hidingFlash;

    protected AudioSource                   _audioSource                    = null;
    protected AudioSource                   _audioSourceInText              = null;

    /// <summary>
    /// Alternates the two text-blast sounds; because it starts false, the first blast plays
    /// BOMBALITY_TEXT_BOOM_2.
    /// </summary>
    private bool                            _firstTextBoom                  = false;
    private GameObject                      m_text;

    #region Unity Lifecycle

    void Start ()
	{
		transform.position = new Vector3 ( 0,3,0 );
		m_attackEnded = transform.Find( "Bombality_rocket" ).gameObject.GetComponent<AttackEnded>();
		m_ragdoll = GameObject.Find( "Game" ).GetComponent<Game>().GetRagdoll();
		m_mainBody = m_ragdoll.mainBody.gameObject;

		m_aim = Instantiate( m_aimPref );
		m_aim.transform.position = new Vector3( 0,0,0 );

		// The collider stays off until StartFly, so the rocket cannot hit the ragdoll while it is
		// still being aimed.
		gameObject.GetComponent<BoxCollider2D>().enabled = false;

        // Falls back to a child AudioSource; every Bombality sound except the text blasts plays on
        // this source.
        _audioSource = gameObject.GetComponent<AudioSource>();
        if (_audioSource == null)
        {
            _audioSource = gameObject.GetComponentInChildren<AudioSource>();
        }

        // The first target is the T_BODY_2 part; every later retarget uses the main body.
        NextTarget();

        StartCoroutine(StartSearchSound());
    }

    private IEnumerator StartSearchSound()
    {
        yield return new WaitForSeconds(0.15f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_SEARCH, _audioSource, 1f, true);
    }

    void Update ()
	{
		// Polled every frame; Reset clears the ended state so the launch coroutines start once per
		// reported end rather than on every frame.
		if( m_attackEnded.IsEnded() )
		{
			m_attackEnded.Reset();
			StartCoroutine( StartFly() );
            StartCoroutine(FindSound());
		}
	}

	#endregion

	private IEnumerator GoToTarget()
	{
		// Steps a fixed m_aimSpeed toward the target each frame until it is within 0.1 units; for
		// example, a target 1 unit away is reached in five steps of 0.2.
		while ( ( m_target.transform.position - m_aim.transform.position ).magnitude > 0.1f)
		{
			m_aimPos = m_target.transform.position - m_aim.transform.position;
			m_aimPos.Normalize();
			m_aimPos *= m_aimSpeed;
			m_aimPos += m_aim.transform.position;
			m_aim.transform.position = m_aimPos;
			yield return null;
		}

		if( ( m_target.transform.position - m_aim.transform.position ).magnitude <= 0.1f )
		{
			if( m_aimToRagdoll && !m_aimLookAtRagdoll )
			{
                m_aimLookAtRagdoll = true;
				m_aim.transform.Find( "Rocket_aim" ).gameObject.GetComponent<Animator>().SetTrigger( "onTarget" );
			}

			// Chains FindNewTarget, which restarts GoToTarget on the main body after 0.2 s, so the
			// aim keeps following the body as it moves.
			StartCoroutine( FindNewTarget() );
		}
	}

	IEnumerator FindNewTarget()
	{
		yield return new WaitForSeconds( 0.2f );
		NextTarget( true );
		m_aimToRagdoll = true;
	}

	void NextTarget( bool _isMainBody = false )
	{
        if( !_isMainBody )
		{
			m_target = m_ragdoll.GetPartByType( RagdollPart.T_BODY_2 ).gameObject;
		}
        else
		{
			m_target = m_mainBody.gameObject;
		}

		StartCoroutine( GoToTarget() );
	}

    IEnumerator StartFly()
	{
		yield return StartCoroutine( LookAtRagdoll() );

		// m_direction is set inside LookAtRagdoll and points from the body to the rocket, so
		// negating it sends the rocket at the body at 5 units per second.
		var speed = m_direction.normalized;
		transform.Find( "Bombality_rocket" ).gameObject.GetComponent<Animator>().SetTrigger( "attack" );
		gameObject.GetComponent<Rigidbody2D>().velocity = speed * -5;
		gameObject.GetComponent<BoxCollider2D>().enabled = true;

        FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_FLY, _audioSource, 1f, true);
    }

    private IEnumerator FindSound()
    {
        yield return new WaitForSeconds(0.2f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_FIND, _audioSource, 0.8f, true);
    }

	private IEnumerator LookAtRagdoll()
	{
		// Subtracting 90 from the direction angle gives the target z rotation; for example, a
		// rocket at (0,3) over a body at (0,0) gives atan2 = 90, so the angle is 0.
		m_direction = transform.position - m_mainBody.transform.position; 
		var angle = Mathf.Atan2( m_direction.y, m_direction.x ) * Mathf.Rad2Deg; 
		angle -= 90;

		// eulerAngles.z reads back in the range 0 to 360 while angle can be negative, so the else
		// branch compares against z minus 360. For example, angle -29.5 with z at 0 steps z
		// through 359, 358 and onward (read as -1, -2) one degree per frame until it is within 2
		// degrees.
		if( transform.eulerAngles.z < angle )
		{
			while( Mathf.Abs( angle - transform.eulerAngles.z ) > 2 )
			{
				transform.eulerAngles = new Vector3( 0,0,transform.eulerAngles.z + 1 );
				yield return null;
			}		
		}
		else
		{
			while( Mathf.Abs( angle - ( transform.eulerAngles.z - 360 ) ) > 2 )
			{
				transform.eulerAngles = new Vector3( 0,0,transform.eulerAngles.z - 1 );
				yield return null;
			}		
		}
	}

	void OnTriggerEnter2D( Collider2D _collider )
	{
		if( m_mainBody == null )
		{
			return;
		}

		// Only the main body's collider, matched by name, detonates the rocket; contacts with
		// other colliders are ignored.
		if( _collider.gameObject.name == m_mainBody.name )
		{
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			Boom();
		}
	}

	void Boom()
	{
		transform.Find( "Bombality_rocket" ).gameObject.SetActive( false );
		// Disabling the collider keeps further trigger contacts from calling Boom again.
		gameObject.GetComponent<BoxCollider2D>().enabled = false;

		var explosion = Instantiate( m_nuclearExplosion );
		// The explosion is centred on the main body rather than on the rocket.
		explosion.transform.position =  m_mainBody.transform.position;
		m_mashroom = explosion.transform.Find( "boom_mushrom" ).gameObject;
		m_floorPart = explosion.transform.Find( "boom_floor" ).gameObject;
		m_middlePart =  explosion.transform.Find( "boom_middle" ).gameObject;
		m_flash =  explosion.transform.Find( "flash" ).gameObject;
		m_floorPart.SetActive( false );
		m_floorPart.SetActive( true );

		// ShowFlash and HideFlash run in parallel. The flash fades in by 0.1 alpha per frame until
		// it is opaque or HideFlash takes over at 0.3 s.
		StartCoroutine( ShowFlash () );
		StartCoroutine( HideFlash() );

		StopCoroutine( GoToTarget() );
		m_aim.SetActive( false );

		// The mushroom is hidden here and shown again 0.1 s later by ShowMashroom.
		m_mashroom.SetActive( false );
		StartCoroutine( ShowMashroom() );
		// CreateText runs 1 s after impact and drives the rest of the sequence.
		StartCoroutine( CreateText() );

        FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_BOOM, _audioSource, 1f, true);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_BOOM_2, _audioSource, 1f, true);
    }

	private IEnumerator ShowFlash()
	{
		// Each frame of the fade-in calls BreakApart again. Once alpha reaches 0.9, it also kicks
		// T_BODY_0, T_BODY_1 and T_BODY_2 on every frame.
		while( m_flash.GetComponent<SpriteRenderer>().color.a < 1.0f && !m_hidingFlash )
		{
			var color = m_flash.GetComponent<SpriteRenderer>().color;
			color.a += 0.1f;
			m_flash.GetComponent<SpriteRenderer>().color = color;

			var ragdoll =  GameObject.Find( "Game" ).GetComponent<Game>().GetRagdoll();
			ragdoll.BreakApart();

			if( color.a >= 0.9f )
			{
				var force = new Vector2();

                // The int overload Random.Range(1,2) returns 1, so each horizontal kick has size 1
                // and a sign that flips when the 0–99 roll is above 50. The vertical kick is
                // between 1 and 1.5.
                force.Set( UnityEngine.Random.Range( 1,2 ), UnityEngine.Random.Range( 1.0f,1.5f ) );
				if( UnityEngine.Random.Range( 0,100 ) > 50 )
				{
					force.x = force.x * -1;
				}
				ragdoll.GetPartByType( RagdollPart.T_BODY_0 ).SetImpuls( force );

                force.Set(UnityEngine.Random.Range(1, 2), UnityEngine.Random.Range(1.0f, 1.5f));
                if ( UnityEngine.Random.Range( 0,100 ) > 50 )
				{
					force.x = force.x * -1;
				}
				ragdoll.GetPartByType( RagdollPart.T_BODY_1 ).SetImpuls( force );
				
                force.Set(UnityEngine.Random.Range(1, 2), UnityEngine.Random.Range(1.0f, 1.5f));
                if ( UnityEngine.Random.Range( 0,100 ) > 50 )
				{
					force.x = force.x * -1;
				}
				ragdoll.GetPartByType( RagdollPart.T_BODY_2 ).SetImpuls( force );
			}
			yield return null;
		}
	}

	private IEnumerator HideFlash()
	{

		yield return new WaitForSeconds( 0.3f );
		m_hidingFlash = true;
		while( m_flash.GetComponent<SpriteRenderer>().color.a > 0 )
		{
			var color = m_flash.GetComponent<SpriteRenderer>().color;
			color.a -= 0.1f;
			m_flash.GetComponent<SpriteRenderer>().color = color;

			yield return null;
		}
		// Once the flash is fully gone, the game runs at quarter speed for the 0.5 s wait and then
		// returns to speed 1.
		Game.instance.SetSpeed( 0.25f );
		yield return new WaitForSeconds( 0.5f );
		Game.instance.SetSpeed( 1.0f );
	}

	private IEnumerator ShowMashroom()
	{
		yield return new WaitForSeconds( 0.1f );

		m_mashroom.SetActive( true );
	}

	private IEnumerator CreateText()
	{
		yield return new WaitForSeconds( 1f );
        // The text prefab is placed at the world origin, and its own AudioSource carries the blast
        // sounds.
        m_text = Instantiate(m_textPref);

        m_text.transform.position = Vector3.zero;
        _audioSourceInText = m_text.GetComponent<AudioSource>();

        StartCoroutine( CreateExplosion() );
		
        // Stopping the particle systems lets the floor and middle effects die out; the mushroom's
        // systems are stopped 0.2 s later.
        HideExplosionMiddle();
        StartCoroutine(HideMushroom());
	}

	private void HideExplosionMiddle()
	{
		m_floorPart.transform.Find( "GameObject" ).gameObject.GetComponent<ParticleSystem>().Stop();
		m_middlePart.transform.Find( "GameObject" ).gameObject.GetComponent<ParticleSystem>().Stop();
		m_middlePart.transform.Find( "GameObject" ).Find( "GameObject" ).gameObject.GetComponent<ParticleSystem>().Stop();
	}

	private IEnumerator HideMushroom()
	{
		yield return new WaitForSeconds( 0.2f );
		m_mashroom.transform.Find( "GameObject" ).gameObject.GetComponent<ParticleSystem>().Stop();
		m_mashroom.transform.Find( "mushrom" ).gameObject.GetComponent<ParticleSystem>().Stop();
	}

	private IEnumerator CreateExplosion()
	{
		// The text prefab needs children named 0 through 8. Each child gets one blast, 0.15 s
		// apart, so the nine blasts take about 1.35 s before the name plays.
		for( int i = 0; i < 9; ++i )
        {
            GameObject explosion = Instantiate(m_explosion);
			explosion.transform.position = m_text.transform.Find( i.ToString() ).position;

            if(_firstTextBoom)
            {
                FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_TEXT_BOOM_1, _audioSourceInText, 1f, true);
                _firstTextBoom = false;
            }
            else
            {
                FatalitySound.PlayFatalitySound(FatalitySoundType.BOMBALITY_TEXT_BOOM_2, _audioSourceInText, 1f, true);
                _firstTextBoom = true;
            }

            yield return new WaitForSeconds( 0.15f );
		}

        FatalityName.instance.PlayFatalityName(18);
    }
}
