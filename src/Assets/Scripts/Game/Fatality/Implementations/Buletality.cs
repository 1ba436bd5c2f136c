/*
 * Runs a twin-gun fatality. On Start the object moves to the ragdoll, finds the two gun animators
 * and their AudioSources, calls Stop on the ragdoll and plays the show sounds. Shooting begins
 * when StartAttack is called, which Buletality_main_anim forwards from a child object. For the
 * next 3 s, Update sprays blood around the ragdoll and ejects sleeves from both guns every 0.05 s.
 * It then turns the guns off, releases and breaks the ragdoll, and shows the text one second
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Buletality : MonoBehaviour
{
	public GameObject 		m_sleeve;

	private Animator 		m_gun1;
	private Animator 		m_gun2;
	private Animator 		m_anim;

	private Ragdoll 		m_ragdoll;

	private float 			m_waitTime;
	/// <summary>
	/// Interval in seconds between blood-and-sleeve ticks.
	/// </summary>
	private float 			m_maxWaitTime = 0.05f;

	/// <summary>
	/// Remaining shooting time in seconds, counted down only while m_inAttack is set.
	/// </summary>
	private float 			m_attackTime = 3;

	private DecalManager 	m_bloodManager;

	bool 					m_inAttack;

    private AudioSource _audioSourceLeft = null;
    private AudioSource _audioSourceRight = null;

    private GameObject      m_text;

    private Transform       m_gunLeft;
    private Transform       m_gunRight;

    void Start ()
	{
		m_anim = transform.Find( "anim" ).GetComponent<Animator>();
		m_ragdoll = Game.instance.GetRagdoll();

		transform.position = m_ragdoll.GetPos();
		m_gunLeft = transform.Find( "anim" ).Find( "gun1" );
		m_gunRight = transform.Find( "anim" ).Find( "gun2" );

		m_gun1 = m_gunLeft.Find( "anim" ).GetComponent<Animator>();
		m_gun2 = m_gunRight.Find( "anim" ).GetComponent<Animator>();

        _audioSourceLeft = m_gunLeft.GetComponent<AudioSource>();
        _audioSourceRight = m_gunRight.GetComponent<AudioSource>();

		m_bloodManager = Game.instance.decalManager;

        m_ragdoll.Stop();

        FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_SHOW_TEXT, null, 1f, true);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_SHOW, _audioSourceLeft, 1.0f, true);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_SHOW, _audioSourceRight, 1.0f, true);

        // The text child is found here but only activated later by CreateText.
        m_text = transform.Find("bulletality_text").gameObject;
    }

    private IEnumerator CreateText()
    {
        yield return new WaitForSeconds(1f);
        m_text.SetActive(true);
        m_text.transform.position = new Vector3(0f, 0f, 0f);
        FatalityName.instance.PlayFatalityName(5);
    }

    void OnDestroy()
	{
		StopAllCoroutines();

		// Clears every blood decal when the fatality object is destroyed.
		m_bloodManager.DestroyAllBlood();
	}

	void Update ()
	{
		if( m_inAttack )
		{
			//Timers
			m_attackTime -= Time.deltaTime;

			// Ending the attack clears m_inAttack, but the rest of this frame's block still runs,
			// so one more blood tick can fire in the same frame.
			if( m_attackTime < 0 )
			{
				m_gun1.SetBool( "attack", false );
				m_gun2.SetBool( "attack", false );

                m_anim.SetBool( "active", false );

                m_inAttack = false;

                m_ragdoll.UnfreezAllPartsPos();

                m_ragdoll.BreakApart();
                m_ragdoll.ShadeForBuletality();

                FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_HIDE, _audioSourceLeft, 1.0f, true);
                FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_HIDE, _audioSourceRight, 1.0f, true);

                StartCoroutine(CreateText());
            }

			m_waitTime += Time.deltaTime;
			if( m_waitTime > m_maxWaitTime )
			{	
				m_waitTime = 0;
				m_ragdoll.ShadeForBuletality();

                // The int overload gives 1 to 99, so the decal normal points up for 51 to 99 and
                // down otherwise.
                int value = Random.Range( 1,100 );

				Vector3 normal = new Vector3 ( 0,0,0 );
				if( value > 50 )
				{
					normal.y = 1;
				}
				else
				{
					normal.y = -1;
				}

				Vector3 point = new Vector3 ( 0,0,0 );
				point += m_ragdoll.GetPos();
                // Blood lands within 0.8 units horizontally and 0.4 units vertically of the
                // ragdoll position.
                point.x += Random.Range( -0.8f, 0.8f );
                point.y += Random.Range( -0.4f, 0.4f );

                m_bloodManager.SpawnAllBlood(null, point,normal, 1.0f, true, true);

				//Play VFX
				CreateSleeve( m_gunLeft.transform.Find( "anim" ).Find( "sleev_pos" ).position );
				CreateSleeve( m_gunRight.transform.Find( "anim" ).Find( "sleev_pos" ).position );
			}
		}
	}

	void CreateSleeve( Vector3 _pos )
	{
        // Each sleeve gets an upward impulse of 4, a sideways impulse from -5 to 4 (int range) and
        // a torque from -40 to 39, so the sleeves scatter to both sides.
        Vector2 _force = new Vector2(0, 4);

        _force.x = Random.Range(-5, 5);

        GameObject _sleeve = (GameObject)Instantiate(
			m_sleeve,
			_pos,
			new Quaternion()
		);

        _sleeve.GetComponent<Rigidbody2D>().AddTorque( Random.Range( -40, 40 ) );
        _sleeve.GetComponent<Rigidbody2D>().AddForce( _force, ForceMode2D.Impulse );
	}

	public void StartAttack()
	{
		// The 3 s countdown in Update starts only once this flag is set.
		m_inAttack = true;
		m_gun1.SetBool( "attack", true );
		m_gun2.SetBool( "attack", true );

        FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_SHOOTING, _audioSourceLeft, 1.0f, true);
        FatalitySound.PlayFatalitySound(FatalitySoundType.BULLETALITY_SHOOTING, _audioSourceRight, 1.0f, true);
    }
}
