/*
 * Tracks one placeable weapon on the placement grid as it moves between a moving state and an idle
 * state. The colour of the "quad" sprite also records the placement verdict: green means
 * CanBePlaced is true, and the other tints mark an invalid spot, an already-placed blink or a rune
 * highlight. MouseDown is the click entry point. When the element is idle, it picks the element up
 * through the PlacementGrid. When the element is moving and tinted green, it places the weapon and
 * may spawn a follow-up object through CreateSecondPartOfWeapon. SetState caches the collider and
 * toggles the quad, radius and gold-backing visuals, while Update counts frames after a
 * deselection before telling the weapon.
 */
using UnityEngine;

public class GridElement : MonoBehaviour 
{
	private PlacementGrid	p_grid;
	private SpriteRenderer m_sprite;
	private BoxCollider2D m_collider;
	private BaseWeapon	m_weapon;
    private GameObject m_quad;
    private	BuildingGUI	m_buildingGUI;
    private bool					drawQuad;
	/// <summary>
	/// Defaults to moving; Init switches to idle, and nothing toggles visuals until SetState runs.
	/// </summary>
	private int						m_state = BUILDING_MOVING;
    public	int						sizeX = 40;
    public	int						sizeY = 20;
    /// <summary>
    /// Captured the first time SetState finds the BoxCollider2D; SetCollisionCollider writes them
    /// back after SetPlacementCollider has squared the box.
    /// </summary>
    private Vector2					m_realSize;
    private Vector2					m_realOffset;
	/// <summary>
	/// Tints are compared by value in CanBePlaced and IsHighlightedForRune; alreadyPlaced holds the
	/// same value as red, so after a blink the element reports not placeable.
	/// </summary>
	private Color					green = new Color(0, 1, 0, 0.5f);
	private Color					red = new Color(1, 0, 0, 0.5f);
	private Color					alreadyPlaced = new Color(1, 0, 0, 0.5f);
    private Color					runeHighlight = new Color(1, 0xEB/(float)0xFF, 0x29/(float)0xFF, 0.5f);
	public const int BUILDING_MOVING	= 1;
	public const int BUILDING_IDLE		= 2;


	private int					m_weaponType;

	/// <summary>
	/// Only stored, returned and copied here; SetMyPlacement also raises OnPlacementChanged.
	/// </summary>
	private int m_placementMode;
	private int m_placement;
	public const int PLACEMENT_NONE			= 0;
	public const int PLACEMENT_FLOOR		= 1;
	public const int PLACEMENT_L_WALL		= 2;
	public const int PLACEMENT_R_WALL		= 3;
	public const int PLACEMENT_CEILING		= 4;
	public const int PLACEMENT_CENTER		= 5;
	public const int PLACEMENT_BLOCK_LEFT 	= 6;
	public const int PLACEMENT_BLOCK_RIGHT 	= 7;
	public const int PLACEMENT_BLOCK_TOP 	= 8;
	public const int PLACEMENT_BLOCK_BOTTOM = 9;

	protected GameObject	m_radiusRenderer;

	protected GameObject	m_selection;
	/// <summary>
	/// -1 means no deselection pending. HideSelection sets 0, and Update counts 1, 2, 3, 4, calling
	/// m_weapon.Deselected on the fourth Update once the count exceeds 3; ShowSelection cancels by
	/// resetting to -1.
	/// </summary>
	private int					m_deselectedFrames = -1;

	/// <summary>
	/// The first flag latches a controller A press so that holding the button acts once. The second
	/// flag does the same for the refusal sound, and it also waits for the left mouse button to be
	/// released.
	/// </summary>
	private bool				m_isButtonAPressed;
	private bool				m_isButtonAPressedForSound;

	private	bool				m_placed;

	public delegate void PlacementChanged(int newPlacement);
	public event PlacementChanged OnPlacementChanged;

	private GameObject			m_goldBack;

	//--------------------------------------------------------------------------------------------------

	void Awake()
	{
		// Falls back to the scene object named PlacementGrid when Game.instance carries no grid.
		p_grid = Game.instance.placementGrid;
		if( p_grid == null )
		{
			p_grid = GameObject.Find( "PlacementGrid" ).GetComponent<PlacementGrid>();
		}
	}

	//--------------------------------------------------------------------------------------------------

	void Start()
	{
		// The "quad" child must exist; its SpriteRenderer colour is the placement indicator read
		// by CanBePlaced.
		m_quad = gameObject.transform.Find( "quad" ).gameObject;
		m_weapon = gameObject.GetComponent<BaseWeapon>();

		m_sprite = m_quad.GetComponent<SpriteRenderer>();
		
		// Starts green, so a new element counts as placeable until SetCanBePlaced says otherwise.
		m_sprite.color = green;
		
		m_buildingGUI = Game.instance.buildingGUI;
		if ( m_buildingGUI == null ) 
			m_buildingGUI = GameObject.Find( "Canvas" ).GetComponent<GUIManager>().GetBuildingGUI();

		// The radius and selection renderers are optional children; every later use null-checks
		// them.
		Transform tr = this.transform.Find( "radius_renderer" );
		if( tr )
			m_radiusRenderer = tr.gameObject;

		tr = this.transform.Find( "selection_renderer" );
		if( tr )
			m_selection = tr.gameObject;

		// Must follow the m_quad lookup, since the backing copies the quad's local transform.
		CreateGoldBack();
	}

	//--------------------------------------------------------------------------------------------------

	public void Init()
	{
		SetState( BUILDING_IDLE );
	}

	//--------------------------------------------------------------------------------------------------

	void Update()
	{
		UpdateButtonPressed();

		if( m_deselectedFrames >= 0 )
		{
			++m_deselectedFrames;
		}

		if( m_deselectedFrames > 3 )
		{
			m_deselectedFrames = -1;
			m_weapon.Deselected();
		}
	}

	//--------------------------------------------------------------------------------------------------

	private void UpdateButtonPressed()
	{
		// Each latch clears only after release, so MouseDown needs a new press instead of reacting
		// every frame the button is held.
		if( m_isButtonAPressed )
		{
			if( !Controller.GetButton( 0 ) )
			{
				m_isButtonAPressed = false;
			}
		}

		if( m_isButtonAPressedForSound )
		{
			if( !Controller.GetButton( 0 ) && !Input.GetKey( "mouse 0" ) )
			{
				m_isButtonAPressedForSound = false;
			}
		}
	}

	//--------------------------------------------------------------------------------------------------

	public void MouseDown( bool createNew, bool deleteByClick = false, bool forcePlaceNowOnMobile = false )
	{
		// When idle, the left mouse button or a fresh A press picks the element up: the grid
		// selects it, m_placed clears and an A-button hint appears.
		if( m_state == GridElement.BUILDING_IDLE ) 
		{ 
			if( Input.GetKey( "mouse 0" ) || ( !m_isButtonAPressed && Controller.GetButton( 0 ))  )
			{
				ControllerMouse.instance.IconShow( false );
				m_isButtonAPressed = true;
				p_grid.SelectObject( gameObject, -1, true );

				p_grid.UpdateBaseRotation();

				UISounds.PlayPickWeapon();

				m_placed = false;

                // The hint offset scales with width: for sizeX 40, x = 40*0.05-0.2 = 1.8.
                ControllerIcons.instance.ShowIcon( Controller.BUTTON_A, "top", gameObject, new Vector2( sizeX * 0.05f - 0.2f, -0.2f ) );
            }
		} 
		else if ( m_state == GridElement.BUILDING_MOVING && m_sprite )
		{
			if( m_sprite.color == green ) 
			{ 
				// && binds tighter than ||, so placement fires on the left mouse button, on an
				// unlatched A press, or on forcePlaceNowOnMobile alone.
				if( Input.GetKey( "mouse 0" ) || ( !m_isButtonAPressed && Controller.GetButton( 0 ) || forcePlaceNowOnMobile) )
				{
					if( !createNew )
					{
						ControllerMouse.instance.IconShow( true );
					}

					// Computes the footprint centre in local space with integer halving: for
					// 40x20, x = 20*0.05 = 1 and y = -10*0.05 = -0.5, while an odd width such as
					// 41 also halves to 20. TransformPoint then turns this into the world position
					// for the controller cursor.
					Vector3 pos = gameObject.transform.position;
					pos.x = sizeX / 2 * 0.05f;
					pos.y = -sizeY / 2 * 0.05f;

					pos = gameObject.transform.TransformPoint( pos );
                    ControllerMouse.instance.SetPosition( pos );
					
					m_isButtonAPressed = true;
                    ControllerIcons.instance.HideAllIcons();

					// The grid releases its current object before the weapon is placed and
					// m_placed is set.
					p_grid.ResetCurrObject( createNew );

                    m_weapon.Place();
					m_placed = true;

                    // A forced mobile placement spawns no follow-up object.
                    if (!forcePlaceNowOnMobile)
                    {
                        CreateSecondPartOfWeapon(createNew);
                    }
                    UISounds.PlayPlaceWeapon();
				}
			}
			else
			{
				// A press on a non-green tint plays the refusal sound once; it cannot play again
				// until UpdateButtonPressed sees both the mouse and A released.
				if( !m_isButtonAPressedForSound )
				{
					m_isButtonAPressedForSound = true;
					UISounds.NoPlaceWeapon();
				}
			}

			// Runs for any moving element, whether or not the placement above succeeded.
			if( deleteByClick )
			{
				p_grid.DeleteCurrObject();
			}
		}
	}

	//--------------------------------------------------------------------------------------------------
	
	private void CreateSecondPartOfWeapon( bool createNew )
	{
		// Picks a follow-up action by weapon type. Several branches create another weapon of the
		// matching variant, reading its orientation from rotation speed or direction, and ignore
		// createNew. Types 8 and 63 create a teleport only while TeleportManager reports one
		// available: CreateTeleport for 8, CreateMTeleport for 63.
		if( m_weaponType == 8 || m_weaponType == 63 ) 
		{
			TeleportManager tpManager = GameObject.Find( "Managers" ).GetComponent<TeleportManager>();
			
			if ( tpManager.IsTeleportAvailable()) 
			{
				if( m_weaponType == 8 ) 
				{
					p_grid.CreateTeleport();
				} 
				else 
				{
					p_grid.CreateMTeleport();
				}
				GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
				m_buildingGUI.DisableTeleportButton();
			}
		} 
		else if ( m_weaponType == WeaponManager.WEAPON_LIGHTNING ) 
		{
			if ( LightningManager.needLightning() ) 
			{
				p_grid.CreateLightning();
				GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
			}
		}
		else if ( m_weaponType == WeaponManager.WEAPON_MINI_LASER ) 
		{
			if ( MiniLaserManager.needLaser() ) 
			{
				p_grid.CreateMinilaser();
				GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
			}
		}
		else if( m_weaponType == WeaponManager.WEAPON_BLOCK || m_weaponType == WeaponManager.WEAPON_M_BLOCK ) 
		{
			m_buildingGUI.DisableBlockButton();
			GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
		}
		else if ( m_weaponType == WeaponManager.WEAPON_DISCO ) 
		{
			m_buildingGUI.DisableDiscoButton();
			GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
		}
		else if( m_weaponType == WeaponManager.WEAPON_M_DRAGON_FIRE )
		{
			// In sandbox mode another dragon is created only when createNew is set; outside
			// sandbox the dragon button is disabled and the price hidden instead.
			if ( GameMode.GetInSandbox() ) 
			{
			if( createNew )
				{
					p_grid.CreateDragonFire();
				}
			} 
			else 
			{
				m_buildingGUI.DisableDragonFireButton();
				GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
			}
		}
		else if( m_weaponType == WeaponManager.WEAPON_M_DRAGON_FROST  )
		{
			if ( GameMode.GetInSandbox() ) 
			{
			if( createNew )
				{
					p_grid.CreateDragonFrost();
				}
			} 
			else 
			{
				m_buildingGUI.DisableDragonFrostButton();
				GameObject.Find( "Canvas" ).GetComponent<GUIManager>().HideWeaponPrice();
			}
		}
		else if( m_weaponType == WeaponManager.WEAPON_M_MINE || m_weaponType == WeaponManager.WEAPON_MINE )
		{
			if( createNew )
			{
				GameObject mine = null;
				// The new mine copies this mine's in-center flag, so the placed variant carries
				// over.
				mine = p_grid.CreateObject( m_weaponType, new Quaternion(), new Vector3( -13f, 3f, 0f ), /*angleOnly*/ true );
				if( mine != null )
				{
					Mine m = GetComponent<Mine>();
					if( m.GetInCenter() )
					{
						mine.GetComponent<Mine>().SetInCenter( true );
					}
				}
			}
		}
		else if ( m_weaponType == WeaponManager.WEAPON_M_FISH ) 
		{
			bool isFreeWeapOn = true;
			
			if ( isFreeWeapOn ) 
			{
				// Only the exact speeds 0, 180, 90 and 270 pick a fish variant; any other value
				// creates nothing.
				float rotSpeed = GetComponent<mFishGenerator>().m_rotationSpeed;
				if( rotSpeed == 0 ) 
				{
					p_grid.CreateFish();
				} 
				else if( rotSpeed == 180 ) 
				{
					p_grid.CreateFishL();
				}
				else if( rotSpeed == 90 ) 
				{
					p_grid.CreateFishU();
				}
				else if( rotSpeed == 270 ) 
				{
					p_grid.CreateFishD();
				}
			}
		}
		else if( m_weaponType == WeaponManager.WEAPON_BARREL )
		{
			// Directions 0 to 3 map to four barrel variants; any other value creates nothing.
			int dir = GetComponent<BarrelHolder>().m_direction;

			switch( dir )
			{
			case 0:
				p_grid.CreateBarrel();
				break;
			case 1:
				p_grid.CreateBarrelU();
				break;
			case 2:
				p_grid.CreateBarrelL();
				break;
			case 3:
				p_grid.CreateBarrelD();
				break;
			}
		}
		else if(  m_weaponType == WeaponManager.WEAPON_SAW )
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;
			// Positive rotation picks the forward saw; zero or negative picks the reversed one.
			// The axe and wheel branches below split the same way.
			if( rot > 0 )
			{
				p_grid.CreateSaw();
			}
			else
			{
				p_grid.CreateSawR();
			}
		}
		else if(  m_weaponType == WeaponManager.WEAPON_M_SAW )
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;
			if( rot > 0 )
			{
				p_grid.CreateSawDungeon();
			}
			else
			{
				p_grid.CreateSawDungeonR();
			}
		}
		else if ( m_weaponType == WeaponManager.WEAPON_FIREAXE ) 
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;
			if ( rot > 0 ) 
			{
				p_grid.CreateAxe();
			} 
			else 
			{
				p_grid.CreateAxeReverse();
			}
		}
		else if ( m_weaponType == WeaponManager.WEAPON_M_AXE ) 
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;
			if ( rot > 0 ) 
			{
				p_grid.CreateMAxe();
			} 
			else 
			{
				p_grid.CreateMAxeR();
			}
		}
		else if ( m_weaponType == WeaponManager.WEAPON_M_WHEEL ) 
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;

			GameObject wheel = null;

			if ( rot > 0 ) 
			{
				wheel = p_grid._CreateWheel();
			} 
			else 
			{
				wheel = p_grid._CreateWheelR();
			}

			// A wheel in turbo hands that state on: the new wheel is initialised and then switched
			// to turbo.
			if( wheel != null && GetComponent<Wheel>().IsInTurbo() )
			{
				wheel.GetComponent<Wheel>().Init();
				wheel.GetComponent<Wheel>().ChangeTurbo();
			}

		}
		else if( m_weaponType == WeaponManager.WEAPON_M_GRAVITY )
		{
			float rot = GetComponent<BaseWeapon>().m_rotationSpeed;

			// Only 0, -90, -180 and -270 create a selector; other speeds create nothing.
			if( rot == 0 )
			{
				p_grid.CreateGravitySelector();
			}
			else if( rot == -90 )
			{
				p_grid.CreateGravitySelectorR();
			}
			else if( rot == -180 )
			{
				p_grid.CreateGravitySelectorD();
			}
			else if( rot == -270 )
			{
				p_grid.CreateGravitySelectorL();
			}
		}
		else
		{
			// Types without a branch above are re-created at the mouse position, and only for new
			// elements.
			if( createNew )
			{
				p_grid.CreateObjectInMousePos( m_weaponType );
			}
		}


		if( !createNew )
		{
			m_buildingGUI.ShowCounter( m_weaponType, false );
		}
		
	}

	//--------------------------------------------------------------------------------------------------

	public void SetupQuad()
	{
		// Scales the quad at 0.05 world units per size unit: the default 40x20 gives a 2 x 1 quad.
		float x = (sizeX / 100.0f) * 5;
		float y = (sizeY / 100.0f) * 5;
		
		m_quad.transform.localScale = new Vector3(x, y, 1f);
	}

	//--------------------------------------------------------------------------------------------------

	private void CreateGoldBack()
	{
		// Backs only locked weapons when the full version is missing. If a "goldBack" child
		// already exists, none is added, but m_goldBack stays unset, so ShowGoldBack leaves that
		// child alone.
		if( !IAPManager.HasFullVersion() && LockWeaponForMobile.IsWeaponInLockList( gameObject ) )
		{
			if( transform.Find( "goldBack" ) == null )
			{
				m_goldBack = Instantiate( p_grid.GetGoldenBackPref() );
				m_goldBack.transform.SetParent( transform );
				m_goldBack.name = "goldBack";
				m_goldBack.transform.localPosition = m_quad.transform.localPosition;
				m_goldBack.transform.localScale = m_quad.transform.localScale;
				m_goldBack.transform.localEulerAngles = Vector3.zero;
			}
		}
	}


	//--------------------------------------------------------------------------------------------------

	public void ShowGoldBack( bool _val, bool _ignoreVersion = false )
	{
		// _ignoreVersion skips only this check. CreateGoldBack still checks the version itself, so
		// with the full version an existing backing can be toggled but none is created.
		if( _ignoreVersion ||!IAPManager.HasFullVersion() )
		{
			if( LockWeaponForMobile.IsWeaponInLockList( gameObject ) )
			{
				if( m_goldBack == null )
				{
					CreateGoldBack();
				}
			
				if( m_goldBack != null )
				{
					m_goldBack.SetActive( _val );
				}
			}
		}
	}


	//--------------------------------------------------------------------------------------------------

	public void SetPlacementCollider()
	{
		// Squares the box to its shorter side and needs m_collider cached by SetState. A 4x1 box
		// becomes 1x1, and its x offset takes the negated y offset; a 1x4 or square box keeps its
		// offset.
		Vector2 size = m_collider.size;
		Vector2 offset = m_collider.offset;

		if( m_collider.size.x > m_collider.size.y )
		{
			size.x = size.y;

			offset.x = -offset.y; //because of the rotation
		}
		else
		{
			size.y = size.x;
		}

		m_collider.size = size;
		m_collider.offset = offset;
	}

	//--------------------------------------------------------------------------------------------------

	public void SetCollisionCollider()
	{
		// Restores the size and offset captured when SetState first cached the collider.
		m_collider.size = m_realSize;
		m_collider.offset = m_realOffset;
	}

	//--------------------------------------------------------------------------------------------------

	public void SetState( int newState )
	{
		m_state = newState;

		// The collider is cached once, and ResetState clears it, so the "real" size is whatever
		// the collider holds at that moment.
		if( !m_collider )
		{
			m_collider = gameObject.GetComponent<BoxCollider2D>();
			m_realSize = m_collider.size;
			m_realOffset = m_collider.offset;
		}

		// Idle hides the quad and radius and shows the gold backing; moving does the reverse. Any
		// other value only stores the state.
		if( newState == BUILDING_IDLE )
		{
			SetDrawQuad( false );
			SetDrawRadius( false );

			ShowGoldBack( true );
		}

		if ( newState == BUILDING_MOVING)
		{
			SetDrawQuad( true );
			SetDrawRadius( true );

			ShowGoldBack( false );
		}
	}

	//--------------------------------------------------------------------------------------------------

	public void ResetState()
	{
		// Forces SetState to re-read the collider and re-apply the visuals for the current state.
		m_collider = null;

		SetState( m_state );
	}

	//--------------------------------------------------------------------------------------------------

	public void SetDrawRadius( bool flag )
	{
		// Looks the child up again if Start has not run yet or found none.
		if( !m_radiusRenderer )
		{
			Transform tr = transform.Find( "radius_renderer" );
			if( tr )
				m_radiusRenderer = tr.gameObject;
		}

		if( m_radiusRenderer )
		{
			m_radiusRenderer.SetActive( flag );
		}
	}

	//--------------------------------------------------------------------------------------------------

	public void SetDrawQuad( bool flag )
	{
		if( m_quad == null )
		{
			m_quad = gameObject.transform.Find( "quad" ).gameObject;	
		}

		// The requested flag is stored even when the quad is missing, and the active state is
		// written only when it differs.
		drawQuad = flag;
		if( m_quad && m_quad.active != flag )
			m_quad.active = flag;
	}

	//--------------------------------------------------------------------------------------------------

	public void SetCanBePlaced( bool canBePlacedhere ) 
	{
		// Does nothing until Start has fetched the sprite.
		if( m_sprite ) 
		{
			if ( canBePlacedhere ) 
			{
				m_sprite.color = green; 
			} 
			else 
			{
				m_sprite.color = red;
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------------

	public void AlreadyPlacedBlink() 
	{
		SetDrawQuad( true );
		
		// This tint equals red, so CanBePlaced returns false until SetCanBePlaced runs again.
		m_sprite.color = alreadyPlaced;
	}

	//--------------------------------------------------------------------------------------------------
	
	public void SetWeaponType( int type ) 
	{
		m_weaponType = type;
	}

	//--------------------------------------------------------------------------------------------------
	
	public int GetWeaponType() 
	{
		return m_weaponType;
	}

	//--------------------------------------------------------------------------------------------------

	public void SetMyPlacementMode( int val )
	{
		m_placementMode = val;
	}

	//--------------------------------------------------------------------------------------------------
	
	public int GetMyPlacementMode()
	{
		return m_placementMode;
	}

	//--------------------------------------------------------------------------------------------------
	
	public void SetMyPlacement( int val )
	{
		m_placement = val;

		// Raised on every set, even when the value is unchanged.
		if( OnPlacementChanged != null )
		{
			OnPlacementChanged( m_placement );
		}
	}

	//--------------------------------------------------------------------------------------------------
	
	public int GetMyPlacement()
	{
		return m_placement;
	}

	
	//--------------------------------------------------------------------------------------------------

	public int GetState() 
	{
		return m_state;
	}
	
	//--------------------------------------------------------------------------------------------------

	public bool GetDrawQuad() 
	{
		return drawQuad;
	}
	
	//--------------------------------------------------------------------------------------------------

	public void CopyData( GridElement elem )
	{
		// Copies only the bookkeeping fields. The collider, sprite, m_placed and visuals are left
		// alone, and OnPlacementChanged is not raised.
		drawQuad = elem.GetDrawQuad();
		m_weaponType = elem.GetWeaponType();
		m_state = elem.GetState();

		m_placementMode = elem.GetMyPlacementMode();
		m_placement = elem.GetMyPlacement();
	}

	//--------------------------------------------------------------------------------------------------

	public void ShowSelection()
	{
		// Cancels any pending deselect countdown. The selection renderer and weapon outline turn
		// on only if this call made the shared Outline start showing.
		m_deselectedFrames = -1;

		if( Outline.instance != null )
		{
			if( Outline.instance.isShowing == false )
			{
				Outline.instance.Show( gameObject, true );

				if( Outline.instance.isShowing == true )
				{
					if( m_selection )
						m_selection.SetActive( true );

					GetComponent<BaseWeapon>().ShowOutline();
				}
			}
		}
	}

	//--------------------------------------------------------------------------------------------------

	public void HideSelection()
	{
		// Starts the deselect countdown even when no outline is showing.
		m_deselectedFrames = 0;

		if( Outline.instance != null )
		{
			if( Outline.instance.isShowing == true )
			{
				if( m_selection )
					m_selection.SetActive( false );

				Outline.instance.Hide();

				GetComponent<BaseWeapon>().HideOutline();
			}
		}
	}

	//--------------------------------------------------------------------------------------------------

	public void SetNextWeaponColor()
	{
		if( m_selection )
			m_selection.GetComponent<SelectionRenderer>().NextWeaponColor();
	}

	//--------------------------------------------------------------------------------------------------

	public void ResetColor()
	{
		if( m_selection )
			m_selection.GetComponent<SelectionRenderer>().ResetColor();
	}

	//--------------------------------------------------------------------------------------------------

	public void HighlightForRune()
	{
		SetDrawQuad( true );

		m_sprite.color = runeHighlight;
	}

	//--------------------------------------------------------------------------------------------------

	public bool IsHighlightedForRune()
	{
		// Exact colour match, so any later SetCanBePlaced call clears the highlight.
		return m_sprite.color == runeHighlight;
	}

	//--------------------------------------------------------------------------------------------------

	public bool CanBePlaced()
	{
		// Only green yields true; red, the blink tint, the rune tint and a missing sprite all
		// yield false.
		if( m_sprite == null )
			return false;

		if( m_sprite.color == green )
			return true;

		if( m_sprite.color == red )
			return false;

		return false;
	}
	
	//--------------------------------------------------------------------------------------------------

	public float colliderOffsetX
	{
		get
		{
			// The collider getters need m_collider, which exists only after the first SetState.
			return m_collider.offset.x;
		}
	}

	//--------------------------------------------------------------------------------------------------
	
	public float colliderOffsetY
	{
		get
		{
			return m_collider.offset.y;
		}
	}

	//--------------------------------------------------------------------------------------------------

	public float colliderSizeX
	{
		get
		{
			return m_collider.size.x;
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	
	public float colliderSizeY
	{
		get
		{
			return m_collider.size.y;
		}
	}

	//--------------------------------------------------------------------------------------------------

	public bool placed
	{
		get
		{
			// True from a successful placement in MouseDown until the next pickup.
			return m_placed;
		}
	}
}
