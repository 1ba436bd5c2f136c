/*
 * Runs an arrow-prompt fatality. The player has 8 s to press the arrow keys matching a sequence of
 * on-screen arrows, and each correct press throws two random weapons from off-screen at the
 * ragdoll's head. A miss or the timeout hides the arrows and stops input, while clearing every
 * arrow spawns a sword and hands it this component. StartBlood and StopBlood, called from outside,
 * bracket a stream of blood decals; StopBlood then bursts more blood, breaks the ragdoll and shows
 * the name text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coldweaponality : MonoBehaviour
{
	[SerializeField] private GameObject 							m_swordPrev			= null;
	[SerializeField] private GameObject 							m_textPref			= null;
	[SerializeField] private GameObject	 							m_arrowsHolder		= null;
	[SerializeField] private List<GameObject> 						m_weapons			= new List<GameObject>();
	/// <summary>
	/// Filled in Start from m_arrowsHolder's children; the active arrow is always taken from index
	/// 0.
	/// </summary>
	[SpaceAttribute(10)] private List<ColdweaponalityArrow>			m_arrows		= new List<ColdweaponalityArrow>();

	[SerializeField] private AudioClip 							    m_name				= null;

	/// <summary>
	/// Null after a miss, which makes UpdateInput ignore all further input.
	/// </summary>
	private ColdweaponalityArrow									m_activeArrow		= null;
	private List<GameObject>										m_weaponsObj		= new List<GameObject>();

	private int 													m_streak			= 0;
	private int 													m_arrowsCount		= 0;
	private GameObject 												m_sword				= null;

	private FatalityText 											m_text				= null;

	private bool 													m_needSpawnBlood	= false;
	private float 													m_timeToNextBlood	= 0f;
	/// <summary>
	/// Seconds left to answer; the timeout branch in Update runs only the first time this drops
	/// below zero.
	/// </summary>
	private float 													m_timeLeft			= 8f;
	private bool													m_inputsEnabled;

	private Animator 												m_finishHimAnim		= null;

	//-------------------------
	// Unity Lifecycle
	//-------------------------

	// Use this for initialization
	void Start()
	{
		transform.position = Vector3.zero;

		// The holder must contain at least one arrow, or reading index 0 throws.
		m_arrows = new List<ColdweaponalityArrow>( m_arrowsHolder.GetComponentsInChildren<ColdweaponalityArrow>() );
		m_activeArrow = m_arrows[0];

		m_arrowsCount = GetComponentsInChildren<ColdweaponalityArrow>().Length;

		m_text = new FatalityText( m_textPref );
        // The text moves between these start and end points; it is created later by CreateWord or
        // CreateText and advanced each frame from Update.
        m_text.startPos = new Vector3( 0, 7f, 0 );
        m_text.endPoint = new Vector3( 0, 1f, 0 );

        m_finishHimAnim = transform.Find( "finishHimAnim" ).GetComponent<Animator>();

		// Nudges the ragdoll head back toward the centre if it sits beyond 7 units on either side.
		CheckRagdollPos();
		if( !GameSave.IsSteamAchievementOpened( 64 ) )
		{
			GameSave.OpenSteamAchievement( 64, 0, 0, true, true );
		}

        GameSave.IncFatalityCounter(73);

        // The background refresh is skipped when no GameBackground object exists.
        if ( GameObject.Find( "GameBackground" ) )
        {
            GameObject.Find( "GameBackground" ).GetComponent<GameBackground>().UpdateFatalityCounters();
        }
    }

    // Update is called once per frame
    void Update()
	{
		//-------------------------
		// Timers
		//-------------------------

		if( m_timeLeft > 0 )
		{
			m_timeLeft -= Time.deltaTime;

			if( m_timeLeft < 0 )
			{
				m_finishHimAnim.SetTrigger( "hide_arrows" );
				m_inputsEnabled = false;
				GUIManager.instance.HideColdweaponalityMobileInputs();
			}
		}

		m_text.Update();

		// Inputs stay off until EnableInputs is called. The keyboard path passes useForceKey
		// false, so the A key is never used and only the arrow keys are read.
		if( m_inputsEnabled )
		{
			UpdateInput( KeyCode.A, false );
		}

		//-------------------------
		// Update Weapons
		//-------------------------
		UpdateWeapons();

		//-------------------------
		// Update Blood
		//-------------------------
		UpdateBlood();
	}
		
	public void CreateWord()
	{
		m_text.Create();
	}

	public void StartBlood()
	{
		m_needSpawnBlood = true;
	}

	public void StopBlood()
	{	
		m_needSpawnBlood = false;
		StartCoroutine( CreateText() );
	}

	private IEnumerator CreateText()
	{
		// Spawns ten blood bursts in one frame, then breaks the ragdoll with an impulse at its own
		// position. After 1 s, the game speed is reset to 1 and the name clip plays on the drums
		// child.
		for( int i = 0; i < 10; ++i )
		{
			DecalManager.instance.SpawnAllBlood( null, Game.instance.GetRagdoll().GetPos() + new Vector3( Random.Range( -0.3f, 0.3f ), 0,0 ), new Vector3( 0,1,0 ), 1f, true, true );
		}

		Game.instance.GetRagdoll().BreakApartWithImpulse( Game.instance.GetRagdoll().GetPos(), 0.8f, 0.2f );
		
		yield return new WaitForSeconds( 1 );
		Game.instance.SetSpeed( 1 );
		transform.Find( "drums" ).GetComponent<AudioSource>().PlayOneShot( m_name );
		m_text.Create();
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	void UpdateBlood()
	{
		if( m_needSpawnBlood )
		{
			m_timeToNextBlood -= Time.deltaTime;
			if( m_timeToNextBlood < 0 )
			{
				// The next burst comes 0.05 to 0.2 s later; the int range gives 2 or 3 decals per
				// burst.
				m_timeToNextBlood =  Random.Range( 0.05f, 0.2f );

				var count = Random.Range( 2,4 );

				for( int i = 0; i < count; ++i )
				{
					DecalManager.instance.SpawnAllBlood( null, Game.instance.GetRagdoll().GetPos() + new Vector3( Random.Range( -0.3f, 0.3f ), 0,0 ), new Vector3( 0,1,0 ), 1.5f, true, true );
				}
			}

		}
	}

	void UpdateWeapons()
	{
		// Entries without a Rigidbody2D are dropped, and i is stepped back so the element that
		// slid into slot i is not skipped. The remaining weapons are turned to face along their
		// velocity.
		for( int i = 0; i < m_weaponsObj.Count; ++i )
		{	
			var _rigid = m_weaponsObj[i].GetComponent<Rigidbody2D>();
			if( _rigid == null )
			{
				m_weaponsObj.RemoveAt( i );
				--i;
				continue;
			}

			m_weaponsObj[i].transform.right = _rigid.velocity;
		}
	}

	void FinishFatality()
	{
		m_sword = Instantiate( m_swordPrev );

		var pos = Game.instance.GetRagdoll().GetPartByType( RagdollPart.T_BODY_1 ).transform.position;
		// The sword starts at height 15, directly above T_BODY_1.
		pos.y = 15;
		m_sword.transform.position = pos;

		m_sword.GetComponent<ColdweaponalityAnim>().SetColdweaponality( this );
		m_sword.GetComponentInChildren<ColdweaponalitySword>().SetColdweaponality( this );
	}

	public void UpdateInput( KeyCode forceKey, bool useForceKey )
	{
		bool isSuccess = false;

		// Returns early after a miss or once the active arrow is answered. A frame with no arrow
		// key pressed also returns without marking the arrow.
		if( m_activeArrow == null )
		{
			return;
		}

		if( m_activeArrow.pressed )
		{
			return;
		}

		// useForceKey lets a caller supply the key instead of reading the keyboard; this is the
		// only path that uses forceKey.
		if( useForceKey )
		{
			isSuccess = IsSuccess( forceKey );
		}
		else
		{
			if( Input.GetKeyDown( KeyCode.LeftArrow ) )
			{
				isSuccess = IsSuccess( KeyCode.LeftArrow );
			}
			else if( Input.GetKeyDown( KeyCode.RightArrow ) )
			{
				isSuccess = IsSuccess( KeyCode.RightArrow );
			}
			else if( Input.GetKeyDown( KeyCode.UpArrow ) )
			{
				isSuccess = IsSuccess( KeyCode.UpArrow );
			}
			else if( Input.GetKeyDown( KeyCode.DownArrow ) )
			{
				isSuccess = IsSuccess( KeyCode.DownArrow );
			}
			else
			{
				return;
			}
		}

		// Marked as pressed before judging, so the same arrow cannot be answered twice.
		m_activeArrow.SetPressed();

		if( isSuccess )
		{
			++m_streak;
			m_activeArrow.isCorrect = true;

			for( int i = 0; i < 2; ++i )
			{
				CreateWeapon();
			}

			m_arrows.Remove( m_activeArrow );
			m_activeArrow.Ok();
			// When no arrows are left, the sword is spawned to end the sequence.
			if( m_arrows.Count > 0 )
			{
				m_activeArrow = m_arrows[0];
			}
			else
			{
				FinishFatality();
			}
		}
		else
		{
			m_activeArrow.NotOk();
			m_activeArrow.isCorrect = false;
			// Clearing the active arrow blocks all later input.
			m_activeArrow = null;

			m_finishHimAnim.SetTrigger( "hide_arrows" );
			m_inputsEnabled = false;
			GUIManager.instance.HideColdweaponalityMobileInputs();
		}
	}

	void CreateWeapon()
	{
		int index = Random.Range( 0, m_weapons.Count );
		var weapon = Instantiate( m_weapons[index] );

		Vector3 pos = Vector3.zero;
		// Spawns 15 units to the left or right (right when the 0–99 roll is above 50) at a height
		// of 2 to 10, aimed at the head.
		pos.x = ( Random.Range( 0,100 ) > 50  ? 15 : -15 );
		pos.y = Random.Range( 2f, 10f );

		weapon.transform.position = pos;

		var target = Game.instance.GetRagdoll().GetPartByType( RagdollPart.T_BODY_0).transform.position;
		m_weaponsObj.Add( weapon );
		var force = GetForceForThrow( weapon.transform.position, target );
		// The velocity from GetForceForThrow is doubled and applied as an impulse, so the
		// resulting speed also depends on the Rigidbody2D mass.
		force *= 2;
		weapon.GetComponent<Rigidbody2D>().AddForce( force, ForceMode2D.Impulse );
		weapon.transform.right = weapon.GetComponent<Rigidbody2D>().velocity.normalized;
	}

	private Vector2 GetForceForThrow(Vector3 source, Vector3 target) 
	{
		// Solves constant-gravity motion for a flight time of 0.75 to 1 s: vx = dx/t and vy = dy/t
		// - g*t/2. For example, dx 15, dy -5, t 1 and gravity -9.81 give (15, -0.095).
		Vector3 dir = target - source;
		Vector3 gravity = Physics2D.gravity;
		Vector2 vel = Vector2.zero;
		float time = Random.Range( 0.75f, 1f );


		vel.x = dir.x / time;
		vel.y = dir.y / time - gravity.y / 2 * time;
		return vel;
	}

	private void CheckRagdollPos()
	{
		var ragdoll = Game.instance.GetRagdoll();
		RagdollPart ragdollHead = ragdoll.GetPartByType( RagdollPart.T_BODY_0 );
	
		// The head gets a push of 2 toward the centre when it is past x = -7 or x = 7.
		if( ragdollHead.transform.position.x < -7.0f )
		{
			ragdollHead.SetImpuls( Vector2.right * 2 );
		}

		if( ragdollHead.transform.position.x > 7.0f )
		{
			ragdollHead.SetImpuls( Vector2.left * 2 );
		}
	}

	private bool IsSuccess( KeyCode key )
	{
		return m_activeArrow.direction == key;
	}
		
	public void EnableInputs()
	{
        m_inputsEnabled = true;
	}

	public void EnableInputsMobile()
	{
		GUIManager.instance.InitColdweaponalityMobileInputs( this );
	}
}
