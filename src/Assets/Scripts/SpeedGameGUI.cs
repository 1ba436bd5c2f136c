/*
 * Controls game speed through four speed buttons, the play and pause buttons, and the Space and 1
 * to 4 keys. The buttons set a target speed, and Update fades the current speed toward it, writing
 * each step to Game.m_timeSpeed and SoundManager. Pausing fades the speed to zero, and play
 * restarts it from a small value. Speed, target, pause flag, game and play/pause buttons are
 * static and shared through instance and the static properties. Start must run first, because it
 * caches the game and the buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedGameGUI : MonoBehaviour
{
	/// <summary>
	/// The speed actually applied; _targetSpeed is the value the fade is heading toward.
	/// </summary>
	private static float m_currentSpeed = 1f;

	private static float _targetSpeed = 1f;

	private static GameSpeed _gameSpeed = GameSpeed.DEFAULT;

	private static SpeedGameGUI m_instance;
	
	private static Game m_game;
	
	private static GameObject m_playButton;
	
	private static GameObject m_pauseButton;
	
	private Button m_025;
	
	private Button m_05;
	
	private Button m_1;
	
	private Button m_2;
	
	private static bool m_isPaused;

	private const bool FADE_SPEED = true;

	private const float SPEED_FADE_TIME = 6.0f;

	/// <summary>
	/// The speed play restarts from, and the threshold below which a fade toward pause snaps to 0.
	/// </summary>
	private const float MIN_GAME_SPEED = 0.01f;

	private bool m_active;

	private bool m_ignoreKeyboard = false;

	void Start()
	{
		m_game = GameObject.Find("Game").GetComponent<Game>();
		
		m_playButton = transform.Find("playButton").gameObject;
		
		m_pauseButton = transform.Find("pauseButton").gameObject;

		m_025 = transform.Find("button0").GetComponent<Button>();

		m_05 = transform.Find("button1").GetComponent<Button>();

		m_1 = transform.Find("button2").GetComponent<Button>();

		m_2 = transform.Find("button3").GetComponent<Button>();

		m_playButton.SetActive(false);

		m_1.interactable = false;
		
		m_instance = this;

		// Outside hand mode the "weaponsL" child is destroyed.
		if (!GameMode.IsHandMode())
		{
			GameObject w = transform.Find("weaponsL").gameObject;
			Destroy(w);
		}
	}

	public void Update()
	{
		if (m_active)
		{
			if ( !m_ignoreKeyboard)
			{
				if ( Input.GetKeyDown (KeyCode.Space) )
				{
					if ( m_isPaused)
					{
						ButtonPlayClick ();
					}
					else
					{
						ButtonPauseClick ();
					}
				}
				else if ( Input.GetKeyDown (KeyCode.Alpha1))
				{
					ButtonClick0 ();
				}
				else if( Input.GetKeyDown (KeyCode.Alpha2))
				{
					ButtonClick1 ();
				}
				else if( Input.GetKeyDown (KeyCode.Alpha3))
				{
					ButtonClick2 ();
				}
				else if( Input.GetKeyDown (KeyCode.Alpha4))
				{
					ButtonClick3 ();
				}
			}
			
			// Fades at 6 speed units per second of frame time. At a deltaTime of 0.02 each step is
			// 0.12, so going from 1 to 2 takes 9 frames. The Min keeps the last step from
			// overshooting. Nothing moves while Time.timeScale is 0.
			if ( Time.timeScale > 0f && m_currentSpeed != _targetSpeed)
			{
				if ( _targetSpeed > m_currentSpeed)
				{
					m_currentSpeed += Mathf.Min ( Time.deltaTime * SPEED_FADE_TIME, _targetSpeed - m_currentSpeed);
				}
				else
				{
					m_currentSpeed -= Mathf.Min ( Time.deltaTime * SPEED_FADE_TIME, m_currentSpeed - _targetSpeed);
				}

				// Only a fade toward pause snaps to exactly 0; other targets are reached through
				// the Min clamp.
				if ( _targetSpeed == 0f	&& m_currentSpeed <= MIN_GAME_SPEED)
				{
					m_currentSpeed = 0f;
				}

				m_game.m_timeSpeed = m_currentSpeed;
				SoundManager.SetGameSpeed( m_currentSpeed );
			}
		}
	}
	
	/// <summary>
	/// OnPointerExit(null) clears any hover highlight left on the buttons. initSpeed marks the 1x
	/// button as current by disabling it.
	/// </summary>
	public void ReserButtons( bool initSpeed = false)
	{
		m_025.interactable = true;
		m_05.interactable = true;
		m_1.interactable = true;
		m_2.interactable = true;

		m_025.OnPointerExit(null);
		m_05.OnPointerExit(null);
		m_1.OnPointerExit(null);
		m_2.OnPointerExit(null);

		if (initSpeed)
		{
			m_1.interactable = false;
		}
	}

	public static GameSpeed gameSpeed
	{
		get { return _gameSpeed; }
	}
	
	public static bool isPaused
	{
		get {return m_isPaused;}
		set {m_isPaused = value;}
	}
	
	public static SpeedGameGUI instance
	{
		get {return m_instance;}
	}
	
	public static float currentSpeed
	{
		get {return m_currentSpeed;}
		set {m_currentSpeed = value;}
	}

	public void ButtonClick0()
	{
		// The chosen button is disabled to mark it as the active speed; ButtonClick1 to
		// ButtonClick3 follow the same pattern.
		ReserButtons ();
		m_025.interactable = false;
		_gameSpeed = GameSpeed.SLOW_0_25;
		_targetSpeed = 0.25f;
		
		// When paused, only the target changes, and the fade starts on play. Otherwise the current
		// speed, not the target, is pushed at once, and Update fades the rest of the way.
		if ( m_isPaused ==true)
		{
			return;
		}
		else
		{
			m_game.m_timeSpeed = m_currentSpeed ;
			SoundManager.SetGameSpeed ( m_currentSpeed );
		}
	}
	
	public void ButtonClick1()
	{
		ReserButtons();
		m_05.interactable = false;
		_gameSpeed = GameSpeed.SLOW_0_50;
		_targetSpeed = 0.5f;

		if ( m_isPaused ==true)
		{
			return;
		}
		else
		{
			m_game.m_timeSpeed = m_currentSpeed;
			SoundManager.SetGameSpeed ( m_currentSpeed );
		}
	}
	
	public void ButtonClick2()
	{
		ReserButtons();	
		m_1.interactable = false;
		_gameSpeed = GameSpeed.DEFAULT;
		_targetSpeed = 1f;

		if ( m_isPaused ==true)
		{
			return;
		}
		else
		{
			m_game.m_timeSpeed = m_currentSpeed;
			SoundManager.SetGameSpeed ( m_currentSpeed );
		}
	}
	
	public void ButtonClick3()
	{
		ReserButtons();
		m_2.interactable = false;
		_gameSpeed = GameSpeed.FAST_2_00;
		_targetSpeed = 2f;
		
		if ( m_isPaused ==true)
		{
			return;
		}
		else
		{
			m_game.m_timeSpeed = m_currentSpeed;
			SoundManager.SetGameSpeed ( m_currentSpeed );
		}
	}
	
	public void ButtonPauseClick()
	{		
		m_isPaused = true;

		_targetSpeed = 0f;

		m_playButton.SetActive(true);

		m_pauseButton.SetActive(false);
	}

	public void ButtonPlayClick()
	{		
		m_isPaused = false;

		// Restarting from MIN_GAME_SPEED lets Update fade up from near standstill instead of
		// jumping to the chosen speed.
		m_game.m_timeSpeed = MIN_GAME_SPEED;
		m_currentSpeed = m_game.m_timeSpeed;

		// The target is rebuilt from the remembered speed choice, because pausing overwrote it
		// with 0.
		switch ( _gameSpeed )
		{
		case GameSpeed.FAST_2_00:
			_targetSpeed = 2f;
			break;
		case GameSpeed.DEFAULT:
			_targetSpeed = 1f;
			break;
		case GameSpeed.SLOW_0_50:
			_targetSpeed = 0.5f;
			break;			
		case GameSpeed.SLOW_0_25:
			_targetSpeed = 0.25f;
			break;
		}

		m_playButton.SetActive(false);
		
		m_pauseButton.SetActive(true);
	}

	public static void ResetSpeed()
	{
		// m_game is set in Start, so this does nothing before the GUI has started.
		if (m_game)
		{
			m_isPaused = false;
			_targetSpeed = 1f;
		
			// Goes through the instance so the button states match 1x; the speed is then forced to
			// 1 at once, with no fade.
			SpeedGameGUI.instance.ButtonClick2();
		
			m_game.m_timeSpeed = 1;
			_gameSpeed = GameSpeed.DEFAULT;

			m_currentSpeed = m_game.m_timeSpeed;

			// The play and pause buttons are switched only while Game.state is "play".
			if ( Game.state == "play" )
			{
				m_playButton.SetActive(false);
			
				m_pauseButton.SetActive(true);
			}

			SoundManager.SetGameSpeed( m_currentSpeed );

			SoundManager.UnderwaterEffect(false);
		}
	}

	public void Hide(bool allMenu)
	{
		m_active = false;
		
		for ( int i = 0; i<transform.childCount; ++i )
		{
			Transform tr = transform.GetChild(i);
			// "gifButton" stays visible unless allMenu is true.
			if(tr.name != "gifButton" || allMenu)
			{
				tr.gameObject.SetActive(false);
			}
		}
	}

	public void Show()
	{
		m_active = true;
		
		for ( int i = 0; i<transform.childCount; ++i )
		{
			Transform tr = transform.GetChild(i);
			// "playButton" stays hidden, so Show always leaves the pause button as the visible
			// one.
			if(tr.name != "playButton")
				tr.gameObject.SetActive(true);
		}
	}

	public void DisableGIFButton()
	{
		if(transform.Find("gifButton") != null)
			transform.Find("gifButton").GetComponent<Button>().interactable = false;
	}

	public void EnableGIFButton()
	{
		if(transform.Find("gifButton") != null)
			transform.Find("gifButton").GetComponent<Button>().interactable = true;
	}

	public bool ignoreKeyboard
	{
		get {return m_ignoreKeyboard;}
		set {m_ignoreKeyboard = value;}
	}

	public static void ResetParams()
	{
		// Resets only the static values, without touching Game, SoundManager or the buttons.
		currentSpeed = 1f;
		m_isPaused = false;
		_targetSpeed = 1f;
	}
}
