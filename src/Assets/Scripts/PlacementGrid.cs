/*
 * In the build state, each frame Update does one of two things: it carries the weapon in the mouse
 * (GetPlacementAtPoint finds its zone, MoveCurrObject snaps it and CanPlaceCurrObject tests the
 * spot), or it highlights the placed weapon under the cursor, and clicks go on to
 * GridElement.MouseDown. Weapons enter through NewObject, which charges, counts and records each
 * in m_paid. They leave through RemoveObject, which refunds that record and takes pair partners
 * and the block's children along. m_objects holds only placed weapons, so the weapon in the mouse
 * is left out of overlap, hover and round calls.
 */
using UnityEngine;
using System.Collections.Generic;

// The building grid of the trap room: it creates the weapons (bought with $ when they are created), carries the one in
// the mouse along the floor, the walls, the ceiling, the center and the sides of the block, tells its GridElement whether
// it can be placed there (a free spot of a zone its placement mode allows), places it, sells it back, clears the zones,
// and hands the placed weapons to GameSave.
// A weapon's footprint is its GridElement's sizeX x sizeY (in 0.05 units) from its origin, the top-left corner, along
// local +x and -y; in the mouse it moves by cells of GRID_STEP.
public class PlacementGrid : MonoBehaviour
{
	// pixels the weapon price label is shifted by (GUIManager.UpdateWeaponPricePos)
	public const float X_CHECK_POS_1 = 0f;

	/// <summary>
	/// GridElement sizes count in this unit, so sizeX 20 gives a footprint 1 world unit wide.
	/// </summary>
	private const float GRID_UNIT = 0.05f;
	/// <summary>
	/// Snap rounds positions in the mouse to multiples of this, e.g. 1.13 / 0.25 = 4.52 rounds to
	/// 5, giving 1.25.
	/// </summary>
	private const float GRID_STEP = 0.25f;
	/// <summary>
	/// Slack for the room-bounds and overlap tests, so footprints that only touch, or stick out by
	/// float error, still pass.
	/// </summary>
	private const float EPSILON = 0.01f;

	// bits of a placement mode (GridElement.SetMyPlacementMode, m_placementModes): the zones a weapon may stand in
	private const int MODE_FLOOR = 1;
	/// <summary>
	/// Each placement maps to one of these bits through GetPlacementBit, and both walls share
	/// MODE_WALLS.
	/// </summary>
	private const int MODE_CENTER = 2;
	private const int MODE_WALLS = 4;
	private const int MODE_CEILING = 8;
	private const int MODE_BLOCK_LEFT = 16;
	private const int MODE_BLOCK_RIGHT = 32;
	private const int MODE_BLOCK_TOP = 64;
	private const int MODE_BLOCK_BOTTOM = 128;

	// indexed by weapon id
	[SerializeField]
	private GameObject[]	m_weaponsPrefabs;
	/// <summary>
	/// Read by GetCost, and NewObject charges it only when paying outside the sandbox.
	/// </summary>
	[SerializeField]
	private int[]			m_weaponsCost;
	// the zones a weapon may stand in before any upgrade (the mode bits above); an upgrade adds its own mode
	[SerializeField]
	private int[]			m_placementModes;

	/// <summary>
	/// This class only hands it out through GetGoldenBackPref.
	/// </summary>
	[SerializeField]
	private GameObject		m_goldenBackPref;

	/// <summary>
	/// Zone markers that SetZonesVisible shows only while a weapon is in the mouse, and then only
	/// for the zones its mode allows, unless forced.
	/// </summary>
	[SerializeField]
	private GameObject		m_floorZone;
	[SerializeField]
	private GameObject		m_leftWallZone;
	[SerializeField]
	private GameObject		m_rightWallZone;
	[SerializeField]
	private GameObject		m_ceilingZone;
	[SerializeField]
	private GameObject		m_centerZone;

	// the inside of the room (walls, floor and ceiling) and how far from them their zones reach
	[SerializeField]
	private Vector2			m_roomMin = new Vector2(-9.6f, -4.55f);
	[SerializeField]
	private Vector2			m_roomMax = new Vector2(9.6f, 4.05f);
	/// <summary>
	/// Depth of each zone band; with the defaults a point below -4.55 + 1 = -3.55 is in the floor
	/// zone, and a point within 1 unit outside a block side is in that side's zone.
	/// </summary>
	[SerializeField]
	private float			m_zoneSize = 1f;

	/// <summary>
	/// Weapons standing in the room, in the order placed; the weapon in the mouse is not among
	/// them.
	/// </summary>
	private List<GameObject>				m_objects = new List<GameObject>();
	/// <summary>
	/// Every weapon created here, placed or in the mouse, with the money it took; DeleteObject
	/// ignores any object not in it, and RemoveObject refunds its value.
	/// </summary>
	private Dictionary<GameObject, int>		m_paid = new Dictionary<GameObject, int>();

	/// <summary>
	/// The weapon in the mouse and its GridElement; they are set and cleared together.
	/// </summary>
	private GameObject		m_currObject;
	private GridElement		m_currElement;
	/// <summary>
	/// True when the weapon in the mouse was created for it, false when it was picked up from the
	/// room; passed to GridElement.MouseDown.
	/// </summary>
	private bool			m_currIsNew;
	/// <summary>
	/// The rotation kept in the center zone, and the scale with x made positive; MoveCurrObject
	/// rebuilds the transform from these each frame and flips x itself where a zone needs it.
	/// </summary>
	private Quaternion		m_baseRotation = Quaternion.identity;
	private Vector3			m_baseScale = Vector3.one;

	/// <summary>
	/// The block weapon, whose footprint adds four zones around it; weapons placed in those zones
	/// become its children, so they move with it and are deleted with it.
	/// </summary>
	private GameObject		m_block;
	private GameObject		m_blockLeftZone;
	private GameObject		m_blockRightZone;
	private GameObject		m_blockTopZone;
	private GameObject		m_blockBottomZone;
	/// <summary>
	/// Set by SetDisco and cleared when that weapon is removed.
	/// </summary>
	private GameObject		m_disco;

	/// <summary>
	/// The placed weapon Update highlights under the cursor; m_selectedWeapon, picked by the pad,
	/// takes clicks and deletes before it.
	/// </summary>
	private GridElement		m_elementUnderMouse;
	private GridElement		m_selectedWeapon;
	/// <summary>
	/// Index of the last pad pick among the weapons under the cursor; nothing resets it, so each
	/// ChangeSelectedWeapon moves on by one, modulo the current count.
	/// </summary>
	private int				m_nextWeapon;
	/// <summary>
	/// While true, Update returns at once.
	/// </summary>
	private bool			m_ignoreSelection;
	/// <summary>
	/// True only during DoCLearAllSilent, so the sell sound is skipped for each weapon it removes.
	/// </summary>
	private bool			m_silent;

	/// <summary>
	/// The layer each renderer had before it went to the mouse; an entry is stored once and removed
	/// on restore, so setting a layer twice keeps the first one.
	/// </summary>
	private Dictionary<Renderer, string>	m_sortingLayers = new Dictionary<Renderer, string>();

	private BuildingGUI		m_buildingGUI;
	private GUIManager		m_guiManager;

	//--------------------------------------------------------------------------------------------------

	public void Initialise()
	{
		// The grid survives scene loads, as do the weapons NewObject creates.
		DontDestroyOnLoad( gameObject );

		// Until this runs both references stay null, and every call through them is skipped.
		m_buildingGUI = Game.instance.buildingGUI;
		m_guiManager = Game.instance.guiManager;

		// Only the bookkeeping is cleared: weapons created earlier are not destroyed, and with
		// their m_paid entries gone DeleteObject ignores them.
		m_objects.Clear();
		m_paid.Clear();
		m_currObject = null;
		m_currElement = null;

		// With m_currObject null every zone hides.
		SetZonesVisible( false );
	}

	//--------------------------------------------------------------------------------------------------

	void Update()
	{
		// Runs only while Game.state equals "build" and selection is not being ignored.
		if( Game.state != "build" || m_ignoreSelection )
		{
			return;
		}

		// A left button press this frame, or Controller.GetButton(0), counts as a click.
		bool click = Input.GetMouseButtonDown( 0 ) || Controller.GetButton( 0 );
		Vector3 mousePos = GetMouseWorldPos();

		// While a weapon is in the mouse, the frame serves only that weapon: it moves to the zone
		// under the cursor and is told whether it can stand there, and hover highlighting waits.
		if( m_currObject != null )
		{
			int placement = GetPlacementAtPoint( mousePos );
			MoveCurrObject( placement, mousePos );
			m_currElement.SetCanBePlaced( CanPlaceCurrObject( placement ) );

			// Right click is tested first, so pressing both buttons sells the weapon instead of
			// placing it.
			if( Input.GetMouseButtonDown( 1 ) )
			{
				DeleteCurrObject();
			}
			else if( click )
			{
				m_currElement.MouseDown( m_currIsNew );
			}
			return;
		}

		// Highlights change only when the element under the cursor changes: the old one hides its
		// selection and the new one shows it.
		GridElement element = GetElementAtPoint( mousePos );
		if( element != m_elementUnderMouse )
		{
			if( m_elementUnderMouse != null )
			{
				m_elementUnderMouse.HideSelection();
			}
			if( element != null )
			{
				element.ShowSelection();
			}
			m_elementUnderMouse = element;
		}

		// A pad-picked weapon takes the click before the one under the cursor; MouseDown(false)
		// marks it as not new.
		GridElement target = m_selectedWeapon != null ? m_selectedWeapon : m_elementUnderMouse;
		if( click && target != null )
		{
			target.MouseDown( false );
		}
	}

	//--------------------------------------------------------------------------------------------------

	private Vector3 GetMouseWorldPos()
	{
		Vector3 screenPos = Input.mousePosition;
		// With a gamepad, the ControllerMouse cursor replaces the mouse position.
		if( MyInputManager.instance.currentInput == InputType.GAMEPAD )
		{
			screenPos = ControllerMouse.instance.mousePosition;
		}

		Vector3 pos = Camera.main.ScreenToWorldPoint( screenPos );
		// z is set to 0 so the point lies in the plane the 2D footprints use.
		pos.z = 0;
		return pos;
	}

	//--------------------------------------------------------------------------------------------------
	// creating

	public GameObject CreateObject( int type, Quaternion rotation, Vector3 position, bool angleOnly )
	{
		// Pays for the weapon, finds its zone from the position, keeps the prefab scale and leaves
		// the rotation speed as it is.
		return CreateObject( type, rotation, position, angleOnly, true, -1, Vector3.zero, 0 );
	}

	// angleOnly: the weapon gets only the angle and goes to the mouse; else it is placed at position.
	// pay: its price leaves the money. placementType < 0: the zone at its position; scale zero: the prefab's;
	// rotationSpeed is set only with a placementType (a saved weapon).
	public GameObject CreateObject( int type, Quaternion rotation, Vector3 position, bool angleOnly, bool pay,
									int placementType, Vector3 scale, float rotationSpeed )
	{
		// NewObject does the buying and counting; null means over the cap or not enough money, and
		// nothing more happens.
		GameObject obj = NewObject( type, position, rotation, pay );
		if( obj == null )
		{
			return null;
		}

		// The weapon keeps only the rotation and goes to the mouse; position, scale, zone and
		// rotationSpeed are ignored, and it joins m_objects only once placed.
		if( angleOnly )
		{
			SelectObject( obj, type, false );
			return obj;
		}

		// Vector3.zero means the prefab scale is kept.
		if( scale != Vector3.zero )
		{
			obj.transform.localScale = scale;
		}

		GridElement element = obj.GetComponent<GridElement>();
		// A given zone also brings a given rotation speed; otherwise the zone is taken at the
		// footprint center, e.g. a center 0.5 above the floor gives PLACEMENT_FLOOR.
		if( placementType >= 0 )
		{
			obj.GetComponent<BaseWeapon>().m_rotationSpeed = rotationSpeed;
		}
		else
		{
			placementType = GetPlacementAtPoint( GetFootprint( obj ).center );
		}
		element.SetMyPlacement( placementType );
		element.Init();

		// a saw path node loaded back lays its path from the node before it again (tiles are not saved)
		if( type == WeaponManager.WEAPON_M_SAW_TILE )
		{
			SawTilesManager.instance.BuildSegment( obj.GetComponent<SawPathNodePlacer>(), pay );
		}

		// Weapons on a block side become its children, keeping their world position.
		if( m_block != null && IsBlockPlacement( placementType ) )
		{
			obj.transform.SetParent( m_block.transform, true );
		}
		// The weapon counts as placed at once, without the free-spot test CanPlaceCurrObject makes
		// for the mouse.
		m_objects.Add( obj );

		return obj;
	}

	//--------------------------------------------------------------------------------------------------

	public void CreateObjectInMousePos( int type )
	{
		CreateInMouse( type, true );
	}

	//--------------------------------------------------------------------------------------------------

	private GameObject CreateInMouse( int type, bool pay )
	{
		// A weapon already in the mouse is sold first and refunded, so the mouse holds one weapon
		// at most.
		TrySellSelectedWeapon();

		// The weapon starts at the raw mouse position with no rotation; the next Update snaps it
		// into a zone.
		GameObject obj = NewObject( type, GetMouseWorldPos(), Quaternion.identity, pay );
		if( obj != null )
		{
			SelectObject( obj, type, false );
		}
		return obj;
	}

	//--------------------------------------------------------------------------------------------------

	// a weapon of this type that is bought now (if pay) and counted; null if it is over its cap or not paid for
	private GameObject NewObject( int type, Vector3 position, Quaternion rotation, bool pay )
	{
		// The cap is tested before any money is taken.
		if( WeaponsCounter.IsWeaponEnded( type ) )
		{
			return null;
		}

		// Sandbox and unpaid creations cost 0, so the money test and charge do nothing; with price
		// 150 and 100 dollars, the no-money feedback plays and null returns.
		int cost = ( pay && !GameMode.GetInSandbox() ) ? GetCost( type ) : 0;
		if( cost > 0 && !PlayerMoney.CanBuy( cost ) )
		{
			UISounds.NoMoney();
			if( m_buildingGUI != null )
			{
				m_buildingGUI.NoMoneyBlink();
			}
			return null;
		}

		GameObject obj;
		// Types 8 and 63 come from TeleportManager, with true passed for 63, instead of
		// m_weaponsPrefabs, and are then moved to position and rotation.
		if( type == 8 || type == 63 )
		{
			obj = GameObject.Find( "Managers" ).GetComponent<TeleportManager>().GetTeleport( type == 63 );
			obj.transform.position = position;
			obj.transform.rotation = rotation;
		}
		else
		{
			obj = Instantiate( m_weaponsPrefabs[type], position, rotation );
			// Ids below 39 count as lab weapons (IsWeapoinIdLab), and all others are marked
			// dungeon.
			obj.GetComponent<BaseWeapon>().isDungeon = !IsWeapoinIdLab( type );
		}
		DontDestroyOnLoad( obj );
		obj.GetComponent<GridElement>().SetWeaponType( type );

		// a saw path node is numbered (after the highest number, as nodes may have been removed) before it starts
		if( type == WeaponManager.WEAPON_M_SAW_TILE )
		{
			// Example: with nodes 1, 2 and 4 left after 3 was removed, the new node gets 5; with
			// no nodes it gets 1. Nodes in the mouse count too, as m_paid holds them.
			int id = 1;
			foreach( GameObject other in m_paid.Keys )
			{
				if( other.GetComponent<GridElement>().GetWeaponType() == WeaponManager.WEAPON_M_SAW_TILE )
				{
					id = Mathf.Max( id, other.GetComponent<SawPathNodePlacer>().id + 1 );
				}
			}
			obj.GetComponent<SawPathNodePlacer>().AddId( id );
		}

		// Charged only once the weapon exists; cost may be 0.
		PlayerMoney.IncDollars( -cost );

		// The count rises before the cap test below, so a hook or monstro button is disabled as
		// soon as this weapon reaches the cap.
		WeaponsCounter.AddWeapon( type );
		if( m_buildingGUI != null )
		{
			if( ( type == WeaponManager.WEAPON_HOOK || type == WeaponManager.WEAPON_MONSTRO ) && WeaponsCounter.IsWeaponEnded( type ) )
			{
				m_buildingGUI.EnableButton( type, false );
			}
			m_buildingGUI.SetCountWeapon( type, WeaponsCounter.GetWeaponRemaining( type ) );
		}

		// Decided after the pair managers have taken the new object: a teleport is a second part
		// when more than one exists, and a lightning or mini laser when it found a partner.
		bool secondPart = false;
		if( type == 8 || type == 63 )
		{
			secondPart = GameObject.Find( "Managers" ).GetComponent<TeleportManager>().teleportCount > 1;
		}
		else if( type == WeaponManager.WEAPON_LIGHTNING )
		{
			LightningManager.AddLightnings( obj );
			secondPart = obj.GetComponent<Tesla>().connectedLightning != null;
		}
		else if( type == WeaponManager.WEAPON_MINI_LASER )
		{
			MiniLaserManager.AddLaser( obj );
			secondPart = obj.GetComponent<MiniLaser>().connectedLaser != null;
		}

		// the second part of a pair is free: what it cost here comes back (GameSave.LoadRoom), and the pair goes
		// back for the price of the first part
		m_paid[obj] = secondPart ? 0 : cost;

		return obj;
	}

	//--------------------------------------------------------------------------------------------------
	// second parts (free) and the variants of a weapon, in the mouse

	public void CreateTeleport()
	{
		// Type 8 goes to the mouse without a charge, but NewObject still applies its cap.
		CreateInMouse( 8, false );
	}

	public void CreateMTeleport()
	{
		CreateInMouse( 63, false );
	}

	public void CreateLightning()
	{
		CreateInMouse( 13, false );
	}

	public void CreateMinilaser()
	{
		CreateInMouse( 34, false );
	}

	/// <summary>
	/// The dragons are charged, unlike the calls above.
	/// </summary>
	public void CreateDragonFire()
	{
		CreateInMouse( 54, true );
	}

	public void CreateDragonFrost()
	{
		CreateInMouse( 55, true );
	}

	/// <summary>
	/// Fish type 66 gets a fixed rotationSpeed per variant: 0, 90, 180 or 270.
	/// </summary>
	public void CreateFish()
	{
		CreateWithRotationSpeed( 66, 0 );
	}

	public void CreateFishU()
	{
		CreateWithRotationSpeed( 66, 90 );
	}

	public void CreateFishL()
	{
		CreateWithRotationSpeed( 66, 180 );
	}

	public void CreateFishD()
	{
		CreateWithRotationSpeed( 66, 270 );
	}

	/// <summary>
	/// Gravity selector type 40 gets a fixed rotationSpeed per variant: 0, -90, -180 or -270.
	/// </summary>
	public void CreateGravitySelector()
	{
		CreateWithRotationSpeed( 40, 0 );
	}

	public void CreateGravitySelectorR()
	{
		CreateWithRotationSpeed( 40, -90 );
	}

	public void CreateGravitySelectorD()
	{
		CreateWithRotationSpeed( 40, -180 );
	}

	public void CreateGravitySelectorL()
	{
		CreateWithRotationSpeed( 40, -270 );
	}

	/// <summary>
	/// Barrel type 18 gets direction 0 to 3 in the order plain, U, L, D.
	/// </summary>
	public void CreateBarrel()
	{
		CreateBarrelWithDirection( 0 );
	}

	public void CreateBarrelU()
	{
		CreateBarrelWithDirection( 1 );
	}

	public void CreateBarrelL()
	{
		CreateBarrelWithDirection( 2 );
	}

	public void CreateBarrelD()
	{
		CreateBarrelWithDirection( 3 );
	}

	/// <summary>
	/// Sign variants keep the prefab's speed size and set its sign: 1 for the plain variant, -1 for
	/// the reversed one.
	/// </summary>
	public void CreateSaw()
	{
		CreateWithRotationSign( 10, 1 );
	}

	public void CreateSawR()
	{
		CreateWithRotationSign( 10, -1 );
	}

	public void CreateSawDungeon()
	{
		CreateWithRotationSign( 56, 1 );
	}

	public void CreateSawDungeonR()
	{
		CreateWithRotationSign( 56, -1 );
	}

	public void CreateAxe()
	{
		CreateWithRotationSign( 9, 1 );
	}

	public void CreateAxeReverse()
	{
		CreateWithRotationSign( 9, -1 );
	}

	public void CreateMAxe()
	{
		CreateWithRotationSign( 43, 1 );
	}

	public void CreateMAxeR()
	{
		CreateWithRotationSign( 43, -1 );
	}

	/// <summary>
	/// The wheel variants also return the new weapon, or null when none was created.
	/// </summary>
	public GameObject _CreateWheel()
	{
		return CreateWithRotationSign( 42, 1 );
	}

	public GameObject _CreateWheelR()
	{
		return CreateWithRotationSign( 42, -1 );
	}

	//--------------------------------------------------------------------------------------------------

	private GameObject CreateWithRotationSpeed( int type, float rotationSpeed )
	{
		GameObject obj = CreateInMouse( type, true );
		if( obj != null )
		{
			// The prefab speed is replaced by the given value as it is.
			obj.GetComponent<BaseWeapon>().m_rotationSpeed = rotationSpeed;
		}
		return obj;
	}

	private GameObject CreateWithRotationSign( int type, float sign )
	{
		GameObject obj = CreateInMouse( type, true );
		if( obj != null )
		{
			BaseWeapon weapon = obj.GetComponent<BaseWeapon>();
			// Example: prefab speed -120 becomes 120 with sign 1 and -120 with sign -1.
			weapon.m_rotationSpeed = sign * Mathf.Abs( weapon.m_rotationSpeed );
		}
		return obj;
	}

	private void CreateBarrelWithDirection( int direction )
	{
		GameObject obj = CreateInMouse( 18, true );
		if( obj != null )
		{
			obj.GetComponent<BarrelHolder>().m_direction = direction;
		}
	}

	//--------------------------------------------------------------------------------------------------
	// the weapon in the mouse

	// _object goes to the mouse; _weaponType -1 keeps its type; _placed: it was standing in the room
	public void SelectObject( GameObject _object, int _weaponType, bool _placed )
	{
		// Another weapon already in the mouse is sold first; picking the same one up again skips
		// this.
		if( m_currObject != null && m_currObject != _object )
		{
			TrySellSelectedWeapon();
		}

		GridElement element = _object.GetComponent<GridElement>();
		if( _weaponType >= 0 )
		{
			element.SetWeaponType( _weaponType );
		}

		// A placed weapon leaves m_objects so its old spot no longer blocks it, and leaves the
		// block so it can move freely.
		if( _placed )
		{
			m_objects.Remove( _object );
			if( m_block != null && _object.transform.parent == m_block.transform )
			{
				_object.transform.SetParent( null, true );
			}
		}
		else if( m_guiManager != null )
		{
			// Only a weapon not yet placed shows its price.
			m_guiManager.ShowWeaponPrice( GetCost( element.GetWeaponType() ) );
		}

		// Hover and pad selection are cleared, so no highlight remains while carrying.
		ResetSelection();
		ResetNextWeapon();

		m_currObject = _object;
		m_currElement = element;
		m_currIsNew = !_placed;
		// Must follow setting m_currObject and m_currElement, which it reads; the element's zone
		// decides whether its rotation is kept.
		UpdateBaseRotation();

		element.SetState( GridElement.BUILDING_MOVING );
		_object.GetComponent<BaseWeapon>().SetWeaponInMouse( true );
		SetObjectSortingLayerRecursively( _object, "SelectedWeapon" );
		// Comes after m_currObject is set, as zone visibility depends on the weapon in the mouse.
		SetZonesVisible( true );
	}

	//--------------------------------------------------------------------------------------------------

	// the rotation and scale the weapon in the mouse keeps in the center
	public void UpdateBaseRotation()
	{
		if( m_currObject == null )
		{
			return;
		}

		int placement = m_currElement.GetMyPlacement();
		// Only a weapon in the center keeps its rotation; every other zone gets its rotation from
		// MoveCurrObject.
		m_baseRotation = placement == GridElement.PLACEMENT_CENTER ? m_currObject.transform.rotation : Quaternion.identity;

		Vector3 scale = m_currObject.transform.localScale;
		// x is made positive because walls flip it themselves; a weapon picked from the right wall
		// with x -1 comes back with 1.
		m_baseScale = new Vector3( Mathf.Abs( scale.x ), scale.y, scale.z );
	}

	//--------------------------------------------------------------------------------------------------

	// the weapon in the mouse was placed (GridElement.MouseDown)
	public void ResetCurrObject( bool createNew )
	{
		if( m_currObject == null )
		{
			return;
		}

		GameObject obj = m_currObject;
		GridElement element = m_currElement;
		// The fields are cleared before the calls below, so IsCurrObjectExist already returns
		// false during them.
		m_currObject = null;
		m_currElement = null;

		element.Init();
		obj.GetComponent<BaseWeapon>().SetWeaponInMouse( false );
		RestoreObjectSortingLayers( obj );

		// Same rule as CreateObject: a weapon on a block side becomes the block's child.
		if( m_block != null && IsBlockPlacement( element.GetMyPlacement() ) )
		{
			obj.transform.SetParent( m_block.transform, true );
		}
		m_objects.Add( obj );

		// With nothing in the mouse, every zone hides.
		SetZonesVisible( false );
		if( m_guiManager != null )
		{
			m_guiManager.HideWeaponPrice();
		}
	}

	//--------------------------------------------------------------------------------------------------

	public bool IsCurrObjectExist()
	{
		return m_currObject != null;
	}

	public Vector3 GetCurrObjectScreenPos()
	{
		// Needs a weapon in the mouse. This is the local center of the footprint, half the size
		// right and half down; sizeX 20 and sizeY 10 give (0.5, -0.25).
		Vector3 center = new Vector3( m_currElement.sizeX / 2 * GRID_UNIT, -m_currElement.sizeY / 2 * GRID_UNIT, 0 );
		return Camera.main.WorldToScreenPoint( m_currObject.transform.TransformPoint( center ) );
	}

	public void DeleteCurrObject()
	{
		if( m_currObject != null )
		{
			// Refunds what m_paid holds for it, whether it was new or picked up from the room.
			RemoveObject( m_currObject );
		}
	}

	public void TrySellSelectedWeapon()
	{
		DeleteCurrObject();
	}

	// swaps the way the weapon in the mouse turns
	public void ChangeCurrentObjectRotation()
	{
		if( m_currObject != null )
		{
			BaseWeapon weapon = m_currObject.GetComponent<BaseWeapon>();
			// Flips the sign, so 90 becomes -90.
			weapon.m_rotationSpeed = -weapon.m_rotationSpeed;
			UISounds.SwapRotationWeapon();
		}
	}

	//--------------------------------------------------------------------------------------------------

	private void MoveCurrObject( int placement, Vector3 mousePos )
	{
		Transform tr = m_currObject.transform;
		// Footprint width and height in world units at the base scale; sizeY 40 gives h 2.
		float w = m_currElement.sizeX * GRID_UNIT * m_baseScale.x;
		float h = m_currElement.sizeY * GRID_UNIT * Mathf.Abs( m_baseScale.y );
		// Without a block the bounds have zero size, but GetPlacementAtPoint returns a block zone
		// only when a block exists.
		Bounds block = m_block != null ? GetFootprint( m_block ) : new Bounds();

		Vector3 pos = tr.position;
		Vector3 scale = m_baseScale;
		Quaternion rotation = Quaternion.identity;

		switch( placement )
		{
		case GridElement.PLACEMENT_FLOOR:
		case GridElement.PLACEMENT_BLOCK_TOP:
			rotation = Quaternion.Euler( 0, 0, 90 );
			// Turned 90°, local -y points to +x, so the footprint runs h along x and w up; e.g.
			// mouse x 2 and h 1 give Snap(1.5) = 1.5, spanning 1.5 to 2.5 above the floor at
			// -4.55.
			pos.x = Snap( mousePos.x - h / 2 );
			pos.y = placement == GridElement.PLACEMENT_FLOOR ? m_roomMin.y : block.max.y;
			break;
		case GridElement.PLACEMENT_CEILING:
		case GridElement.PLACEMENT_BLOCK_BOTTOM:
			// Turned 270°, local -y points to -x and local +x points down, so the origin sits h/2
			// right of the mouse and the weapon hangs down.
			rotation = Quaternion.Euler( 0, 0, 270 );
			pos.x = Snap( mousePos.x + h / 2 );
			pos.y = placement == GridElement.PLACEMENT_CEILING ? m_roomMax.y : block.min.y;
			break;
		case GridElement.PLACEMENT_L_WALL:
		case GridElement.PLACEMENT_BLOCK_RIGHT:
			// Unrotated, the weapon sticks out along +x and runs h down from its origin, which
			// sits h/2 above the mouse to center it.
			pos.x = placement == GridElement.PLACEMENT_L_WALL ? m_roomMin.x : block.max.x;
			pos.y = Snap( mousePos.y + h / 2 );
			break;
		case GridElement.PLACEMENT_R_WALL:
		case GridElement.PLACEMENT_BLOCK_LEFT:
			// Mirrored in x, the weapon sticks out along -x: into the room from the right wall, or
			// away from the block's left side.
			scale.x = -scale.x;
			pos.x = placement == GridElement.PLACEMENT_R_WALL ? m_roomMax.x : block.min.x;
			pos.y = Snap( mousePos.y + h / 2 );
			break;
		default:
			// The base rotation is kept, and the rotated center is subtracted so the mouse sits at
			// the middle; unrotated w 1, h 2 and mouse (3, 0) give origin (2.5, 1).
			rotation = m_baseRotation;
			Vector3 center = rotation * new Vector3( w / 2, -h / 2, 0 );
			pos.x = Snap( mousePos.x - center.x );
			pos.y = Snap( mousePos.y - center.y );
			break;
		}

		// Each frame rebuilds rotation and scale from the base values, so moving between zones
		// never stacks flips or turns.
		tr.rotation = rotation;
		tr.localScale = scale;
		tr.position = pos;

		// The element's zone is kept current, because ResetCurrObject uses it for block parenting
		// and UpdateBaseRotation reads it.
		if( m_currElement.GetMyPlacement() != placement )
		{
			m_currElement.SetMyPlacement( placement );
		}
	}

	//--------------------------------------------------------------------------------------------------

	private static float Snap( float val )
	{
		// RoundToInt rounds halves to even: 0.125 / 0.25 = 0.5 gives 0, and 0.375 / 0.25 = 1.5
		// gives 2.
		return Mathf.RoundToInt( val / GRID_STEP ) * GRID_STEP;
	}

	//--------------------------------------------------------------------------------------------------

	private int GetPlacementAtPoint( Vector3 point )
	{
		// Block zones are tested first and win over room zones; a block carried in the mouse
		// offers none.
		if( m_block != null && m_block != m_currObject )
		{
			Bounds b = GetFootprint( m_block );
			// Side zones need the point level with the block and less than m_zoneSize outside it;
			// with the block at x 0 to 2 and zone 1, x -0.5 is the left side and x -1.5 is not.
			if( point.y >= b.min.y && point.y <= b.max.y )
			{
				if( point.x < b.min.x && point.x > b.min.x - m_zoneSize )
				{
					return GridElement.PLACEMENT_BLOCK_LEFT;
				}
				if( point.x > b.max.x && point.x < b.max.x + m_zoneSize )
				{
					return GridElement.PLACEMENT_BLOCK_RIGHT;
				}
			}
			// Top and bottom need the point within the block's x span, so points diagonally off a
			// corner get no block zone.
			if( point.x >= b.min.x && point.x <= b.max.x )
			{
				if( point.y > b.max.y && point.y < b.max.y + m_zoneSize )
				{
					return GridElement.PLACEMENT_BLOCK_TOP;
				}
				if( point.y < b.min.y && point.y > b.min.y - m_zoneSize )
				{
					return GridElement.PLACEMENT_BLOCK_BOTTOM;
				}
			}
		}

		// Room zones are tested floor, ceiling, left wall, right wall, so corners go to the floor
		// or ceiling; with the defaults, (-9, -4) is floor.
		if( point.y < m_roomMin.y + m_zoneSize )
		{
			return GridElement.PLACEMENT_FLOOR;
		}
		if( point.y > m_roomMax.y - m_zoneSize )
		{
			return GridElement.PLACEMENT_CEILING;
		}
		if( point.x < m_roomMin.x + m_zoneSize )
		{
			return GridElement.PLACEMENT_L_WALL;
		}
		if( point.x > m_roomMax.x - m_zoneSize )
		{
			return GridElement.PLACEMENT_R_WALL;
		}
		return GridElement.PLACEMENT_CENTER;
	}

	//--------------------------------------------------------------------------------------------------

	private static bool IsBlockPlacement( int placement )
	{
		// Relies on the four block placements being numbered in one run from PLACEMENT_BLOCK_LEFT
		// to PLACEMENT_BLOCK_BOTTOM.
		return placement >= GridElement.PLACEMENT_BLOCK_LEFT && placement <= GridElement.PLACEMENT_BLOCK_BOTTOM;
	}

	private static int GetPlacementBit( int placement )
	{
		switch( placement )
		{
		case GridElement.PLACEMENT_FLOOR:			return MODE_FLOOR;
		case GridElement.PLACEMENT_CENTER:			return MODE_CENTER;
		case GridElement.PLACEMENT_L_WALL:
		case GridElement.PLACEMENT_R_WALL:			return MODE_WALLS;
		case GridElement.PLACEMENT_CEILING:			return MODE_CEILING;
		case GridElement.PLACEMENT_BLOCK_LEFT:		return MODE_BLOCK_LEFT;
		case GridElement.PLACEMENT_BLOCK_RIGHT:		return MODE_BLOCK_RIGHT;
		case GridElement.PLACEMENT_BLOCK_TOP:		return MODE_BLOCK_TOP;
		case GridElement.PLACEMENT_BLOCK_BOTTOM:	return MODE_BLOCK_BOTTOM;
		}
		// Placements without a case give 0, which IsPlacementAllowed never allows.
		return 0;
	}

	private bool IsPlacementAllowed( GridElement element, int placement )
	{
		int type = element.GetWeaponType();
		int mode = element.GetMyPlacementMode();
		if( m_placementModes != null && type < m_placementModes.Length )
		{
			// The element's own mode is ORed with the base mode of its type; base FLOOR (1) with
			// own WALLS (4) gives 5, allowing floor and both walls but not the ceiling. A type
			// past the array keeps only its own mode.
			mode |= m_placementModes[type];
		}
		return ( mode & GetPlacementBit( placement ) ) != 0;
	}

	//--------------------------------------------------------------------------------------------------

	// a free spot of an allowed zone inside the room
	private bool CanPlaceCurrObject( int placement )
	{
		if( !IsPlacementAllowed( m_currElement, placement ) )
		{
			return false;
		}

		// The footprint must lie inside the room, give or take EPSILON.
		Bounds footprint = GetFootprint( m_currObject );
		if( footprint.min.x < m_roomMin.x - EPSILON || footprint.min.y < m_roomMin.y - EPSILON
			|| footprint.max.x > m_roomMax.x + EPSILON || footprint.max.y > m_roomMax.y + EPSILON )
		{
			return false;
		}

		for( int i = 0; i < m_objects.Count; i++ )
		{
			// Children of the carried weapon are skipped, so a block picked up with weapons on it
			// does not clash with them.
			if( m_objects[i].transform.parent == m_currObject.transform )
			{
				continue;
			}
			if( IsIntersect( footprint, GetFootprint( m_objects[i] ) ) )
			{
				return false;
			}
		}
		return true;
	}

	//--------------------------------------------------------------------------------------------------

	private static bool IsIntersect( Bounds a, Bounds b )
	{
		// Overlap must be deeper than EPSILON on both axes; x spans 0 to 1 and 0.995 to 2 do not
		// intersect, since 0.995 is not below 1 - 0.01.
		return a.min.x < b.max.x - EPSILON && b.min.x < a.max.x - EPSILON
			&& a.min.y < b.max.y - EPSILON && b.min.y < a.max.y - EPSILON;
	}

	//--------------------------------------------------------------------------------------------------

	private Bounds GetFootprint( GameObject obj )
	{
		GridElement element = obj.GetComponent<GridElement>();
		float w = element.sizeX * GRID_UNIT;
		float h = element.sizeY * GRID_UNIT;
		Transform tr = obj.transform;

		// The corners of the local rectangle (origin top-left, +x right, -y down) in world space;
		// their min and max make an axis-aligned box that covers rotation, mirroring and parent
		// scale.
		Vector3 p0 = tr.TransformPoint( Vector3.zero );
		Vector3 p1 = tr.TransformPoint( new Vector3( w, 0, 0 ) );
		Vector3 p2 = tr.TransformPoint( new Vector3( 0, -h, 0 ) );
		Vector3 p3 = tr.TransformPoint( new Vector3( w, -h, 0 ) );

		Vector3 min = new Vector3( Mathf.Min( Mathf.Min( p0.x, p1.x ), Mathf.Min( p2.x, p3.x ) ), Mathf.Min( Mathf.Min( p0.y, p1.y ), Mathf.Min( p2.y, p3.y ) ), 0 );
		Vector3 max = new Vector3( Mathf.Max( Mathf.Max( p0.x, p1.x ), Mathf.Max( p2.x, p3.x ) ), Mathf.Max( Mathf.Max( p0.y, p1.y ), Mathf.Max( p2.y, p3.y ) ), 0 );

		return new Bounds( ( min + max ) / 2, max - min );
	}

	//--------------------------------------------------------------------------------------------------
	// the placed weapons under the mouse

	public GridElement elementUnderMouse
	{
		get
		{
			return m_elementUnderMouse;
		}
	}

	public bool ignoreSelection
	{
		get
		{
			return m_ignoreSelection;
		}
	}

	private GridElement GetElementAtPoint( Vector3 point )
	{
		// The search runs from the end, so the latest placed of overlapping weapons wins; edges
		// count as inside.
		for( int i = m_objects.Count - 1; i >= 0; i-- )
		{
			Bounds footprint = GetFootprint( m_objects[i] );
			if( point.x >= footprint.min.x && point.x <= footprint.max.x && point.y >= footprint.min.y && point.y <= footprint.max.y )
			{
				return m_objects[i].GetComponent<GridElement>();
			}
		}
		return null;
	}

	public GameObject CheckIntersectionWithBounds( Bounds bounds )
	{
		// Returns the first placed weapon overlapping bounds by more than EPSILON, or null; the
		// weapon in the mouse is not tested.
		for( int i = 0; i < m_objects.Count; i++ )
		{
			if( IsIntersect( bounds, GetFootprint( m_objects[i] ) ) )
			{
				return m_objects[i];
			}
		}
		return null;
	}

	public bool IsObjectUnderMouseExist()
	{
		return m_elementUnderMouse != null;
	}

	public void DeleteObjectUnderMouse()
	{
		// The pad pick wins over hover, as with clicks; both are cleared before the delete.
		GridElement element = m_selectedWeapon != null ? m_selectedWeapon : m_elementUnderMouse;
		ResetSelection();
		ResetNextWeapon();
		if( element != null )
		{
			DeleteObject( element.gameObject );
		}
	}

	public void IgnoreSelection()
	{
		// The hover highlight is also dropped, as Update stops tracking it.
		m_ignoreSelection = true;
		ResetSelection();
	}

	public void StopIgnoreSelection()
	{
		m_ignoreSelection = false;
	}

	public void ResetSelection()
	{
		if( m_elementUnderMouse != null )
		{
			m_elementUnderMouse.HideSelection();
		}
		m_elementUnderMouse = null;
	}

	// the pad picks the next of the weapons under the mouse
	public void ChangeSelectedWeapon()
	{
		List<GridElement> elements = new List<GridElement>();
		Vector3 point = GetMouseWorldPos();
		// Weapons are gathered in placing order, unlike GetElementAtPoint's newest-first search.
		for( int i = 0; i < m_objects.Count; i++ )
		{
			Bounds footprint = GetFootprint( m_objects[i] );
			if( point.x >= footprint.min.x && point.x <= footprint.max.x && point.y >= footprint.min.y && point.y <= footprint.max.y )
			{
				elements.Add( m_objects[i].GetComponent<GridElement>() );
			}
		}
		if( elements.Count == 0 )
		{
			return;
		}

		// The previous pick loses its highlight and color before the new one gets them.
		HideSelectedWeapon();
		ResetNextWeapon();
		ResetSelection();
		// With 3 weapons under the cursor and m_nextWeapon 2, the pick goes to index 0.
		m_nextWeapon = ( m_nextWeapon + 1 ) % elements.Count;
		m_selectedWeapon = elements[m_nextWeapon];
		m_selectedWeapon.ShowSelection();
		m_selectedWeapon.SetNextWeaponColor();
	}

	public void HideSelectedWeapon()
	{
		if( m_selectedWeapon != null )
		{
			m_selectedWeapon.HideSelection();
		}
	}

	public void ResetNextWeapon()
	{
		if( m_selectedWeapon != null )
		{
			m_selectedWeapon.ResetColor();
		}
		m_selectedWeapon = null;
	}

	//--------------------------------------------------------------------------------------------------
	// zones

	public void SetZonesVisible( bool visible, bool force = false )
	{
		// The array index is the placement value, so this order must match GridElement's placement
		// numbers; index 0 has no zone.
		GameObject[] zones = { null, m_floorZone, m_leftWallZone, m_rightWallZone, m_ceilingZone, m_centerZone,
			m_blockLeftZone, m_blockRightZone, m_blockTopZone, m_blockBottomZone };

		for( int placement = 1; placement < zones.Length; placement++ )
		{
			if( zones[placement] != null )
			{
				// A zone shows only when visible is true and it is either forced or allowed for
				// the weapon in the mouse; with nothing in the mouse, only force shows zones.
				bool show = visible && ( force || ( m_currObject != null && IsPlacementAllowed( m_currElement, placement ) ) );
				zones[placement].SetActive( show );
			}
		}
	}

	public void SetBlockZones( GameObject block, GameObject leftZone, GameObject rightZone, GameObject topZone, GameObject bottomZone )
	{
		// Passing nulls forgets the block, as RemoveObject does when the block goes.
		m_block = block;
		m_blockLeftZone = leftZone;
		m_blockRightZone = rightZone;
		m_blockTopZone = topZone;
		m_blockBottomZone = bottomZone;
	}

	// the placed weapons standing on the block go with it
	public void SetOnblockObjectParentToBlock()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			// Needs m_block set; weapons are re-parented by their stored zone.
			if( IsBlockPlacement( m_objects[i].GetComponent<GridElement>().GetMyPlacement() ) )
			{
				m_objects[i].transform.SetParent( m_block.transform, true );
			}
		}
	}

	public GameObject GetBlock()
	{
		return m_block;
	}

	public void SetDisco( GameObject disco )
	{
		m_disco = disco;
	}

	public GameObject GetDisco()
	{
		return m_disco;
	}

	//--------------------------------------------------------------------------------------------------
	// removing: a weapon sold or deleted gives its price back

	public void DeleteObject( GameObject obj )
	{
		if( obj != null && m_paid.ContainsKey( obj ) )
		{
			RemoveObject( obj );
		}
	}

	private void RemoveObject( GameObject obj )
	{
		GridElement element = obj.GetComponent<GridElement>();
		int type = element.GetWeaponType();

		// obj must be in m_paid; the refund is read before the entry is removed.
		int paid = m_paid[obj];
		m_paid.Remove( obj );
		m_objects.Remove( obj );

		// References to the weapon are dropped so Update and selection never use it after it is
		// destroyed.
		if( obj == m_currObject )
		{
			m_currObject = null;
			m_currElement = null;
			SetZonesVisible( false );
			if( m_guiManager != null )
			{
				m_guiManager.HideWeaponPrice();
			}
		}
		if( m_elementUnderMouse == element )
		{
			m_elementUnderMouse = null;
		}
		if( m_selectedWeapon == element )
		{
			m_selectedWeapon = null;
		}

		if( obj == m_block )
		{
			// Weapons parented to the block are deleted and refunded first, from a copy, because
			// each DeleteObject changes m_objects.
			List<GameObject> onBlock = new List<GameObject>( m_objects );
			for( int i = 0; i < onBlock.Count; i++ )
			{
				if( onBlock[i].transform.parent == obj.transform )
				{
					DeleteObject( onBlock[i] );
				}
			}
			SetBlockZones( null, null, null, null, null );
		}
		if( obj == m_disco )
		{
			m_disco = null;
		}

		// The refund is what was paid: 0 for a free second part or a sandbox weapon, otherwise the
		// full price.
		PlayerMoney.IncDollars( paid );
		WeaponsCounter.RemoveWeapon( type );
		if( !m_silent )
		{
			UISounds.PlaySellWeapon();
		}

		if( m_buildingGUI != null )
		{
			m_buildingGUI.SetCountWeapon( type, WeaponsCounter.GetWeaponRemaining( type ) );
			switch( type )
			{
			case WeaponManager.WEAPON_HOOK:
			case WeaponManager.WEAPON_MONSTRO:
				m_buildingGUI.EnableButton( type, true );
				break;
			case 8:
			case 63:
				m_buildingGUI.EnableTeleportButton( type );
				break;
			case WeaponManager.WEAPON_BLOCK:
			case WeaponManager.WEAPON_M_BLOCK:
				m_buildingGUI.EnableBlockButton( type );
				break;
			case WeaponManager.WEAPON_DISCO:
				m_buildingGUI.EnableDiscoButton();
				break;
			case WeaponManager.WEAPON_M_DRAGON_FIRE:
				m_buildingGUI.EnableDragonFireButton();
				break;
			case WeaponManager.WEAPON_M_DRAGON_FROST:
				m_buildingGUI.EnableDragonFrostButton();
				break;
			}
		}

		// Unity destroys the object at the end of the frame, so obj and its components still serve
		// the unpairing below.
		Destroy( obj );

		// the parts of a pair go together
		if( type == 8 || type == 63 )
		{
			GameObject.Find( "Managers" ).GetComponent<TeleportManager>().RemoveTeleport( obj );
		}
		else if( type == WeaponManager.WEAPON_LIGHTNING )
		{
			LightningManager.RemoveLightnings( obj );
			// The partner is deleted too, and refunded; if the partner's own removal comes back to
			// obj, obj is already out of m_paid, so that call does nothing.
			DeleteObject( obj.GetComponent<Tesla>().connectedLightning );
		}
		else if( type == WeaponManager.WEAPON_MINI_LASER )
		{
			MiniLaserManager.RemoveLaser( obj );
			DeleteObject( obj.GetComponent<MiniLaser>().connectedLaser );
		}
	}

	//--------------------------------------------------------------------------------------------------

	private void RemoveObjects( int placement1, int placement2, bool withCurrent )
	{
		// Works on a copy because each delete changes m_objects; a child already removed with its
		// block is out of m_paid and is skipped.
		List<GameObject> objects = new List<GameObject>( m_objects );
		if( withCurrent && m_currObject != null )
		{
			objects.Add( m_currObject );
		}

		for( int i = 0; i < objects.Count; i++ )
		{
			int placement = objects[i].GetComponent<GridElement>().GetMyPlacement();
			// placement1 below 0 means every zone; otherwise an inclusive range of placement
			// numbers, e.g. L_WALL to R_WALL for the walls.
			if( placement1 < 0 || ( placement >= placement1 && placement <= placement2 ) )
			{
				DeleteObject( objects[i] );
			}
		}
	}

	public void DoCLearAll()
	{
		// The weapon in the mouse is removed too.
		RemoveObjects( -1, -1, true );
	}

	public void DoCLearAllSilent()
	{
		// The flag is reset afterwards, so only this clear is silent.
		m_silent = true;
		RemoveObjects( -1, -1, true );
		m_silent = false;
	}

	public void DoClearWalls()
	{
		RemoveObjects( GridElement.PLACEMENT_L_WALL, GridElement.PLACEMENT_R_WALL, false );
	}

	public void DoClearCenter()
	{
		// The center range runs on through the block sides, so it also clears weapons on the
		// block.
		RemoveObjects( GridElement.PLACEMENT_CENTER, GridElement.PLACEMENT_BLOCK_BOTTOM, false );
	}

	public void DoClearFloor()
	{
		RemoveObjects( GridElement.PLACEMENT_FLOOR, GridElement.PLACEMENT_FLOOR, false );
	}

	public void DoClearCeiling()
	{
		RemoveObjects( GridElement.PLACEMENT_CEILING, GridElement.PLACEMENT_CEILING, false );
	}

	//--------------------------------------------------------------------------------------------------
	// upgrades: springs 2, 3 and 59, 60 go with 1 and 58 (as in BaseWeapon.Start)

	private static int GetUpgradeType( int type )
	{
		// Example: UpdateWeaponslevel(1, 2) raises weapons of types 1, 2 and 3.
		if( type == 2 || type == 3 )
		{
			return 1;
		}
		if( type == 59 || type == 60 )
		{
			return 58;
		}
		return type;
	}

	public void UpdateWeaponslevel( int weaponType, int level )
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			if( GetUpgradeType( m_objects[i].GetComponent<GridElement>().GetWeaponType() ) == weaponType )
			{
				m_objects[i].GetComponent<BaseWeapon>().InitLevel( level );
			}
		}
	}

	public void DeleteObjectsOfType( int weaponType )
	{
		// Works on a copy, as each delete changes m_objects.
		List<GameObject> objects = new List<GameObject>( m_objects );
		for( int i = 0; i < objects.Count; i++ )
		{
			if( GetUpgradeType( objects[i].GetComponent<GridElement>().GetWeaponType() ) == weaponType )
			{
				DeleteObject( objects[i] );
			}
		}
	}

	//--------------------------------------------------------------------------------------------------
	// premium weapons (LockWeaponForMobile)

	public bool IsHaveLockedWeapon()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			if( LockWeaponForMobile.IsWeaponInLockList( m_objects[i] ) )
			{
				return true;
			}
		}
		return false;
	}

	public void DeleteLockedWeapon()
	{
		// Works on a copy; the weapon in the mouse is not checked.
		List<GameObject> objects = new List<GameObject>( m_objects );
		for( int i = 0; i < objects.Count; i++ )
		{
			if( LockWeaponForMobile.IsWeaponInLockList( objects[i] ) )
			{
				DeleteObject( objects[i] );
			}
		}
	}

	public void FullVersionWeapon()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			m_objects[i].GetComponent<GridElement>().ShowGoldBack( false, true );
		}
	}

	public GameObject GetGoldenBackPref()
	{
		return m_goldenBackPref;
	}

	//--------------------------------------------------------------------------------------------------
	// prices and the room

	public int GetCost( int type )
	{
		// type must be a valid index of m_weaponsCost.
		return m_weaponsCost[type];
	}

	// what the weapons in the room were bought for
	public int GetCurrentRoomSetupCost()
	{
		int cost = 0;
		// Sums m_paid, so the weapon in the mouse counts, and free second parts and sandbox
		// weapons add 0.
		foreach( int paid in m_paid.Values )
		{
			cost += paid;
		}
		return cost;
	}

	public bool IsWeapoinIdLab( int id )
	{
		// NewObject marks every id from 39 up as a dungeon weapon.
		return id < 39;
	}

	public static bool IsWeaponHasSecondPart( int type )
	{
		// The same types whose pairs NewObject links and RemoveObject removes together.
		return type == 8 || type == 63 || type == WeaponManager.WEAPON_LIGHTNING || type == WeaponManager.WEAPON_MINI_LASER;
	}

	public List<GameObject> GetObjects()
	{
		// The live list, not a copy, so a caller's changes change the grid.
		return m_objects;
	}

	public void SaveObjectsAccordingToGameMode()
	{
		GameSave.Save( true );
	}

	//--------------------------------------------------------------------------------------------------
	// the placed weapons in a round

	public void AllWeaponsPlayMode()
	{
		// Only placed weapons switch; a weapon in the mouse is not in m_objects.
		SetZonesVisible( false );
		for( int i = 0; i < m_objects.Count; i++ )
		{
			m_objects[i].GetComponent<BaseWeapon>().PlayMode();
		}
	}

	public void AllWeaponsBuildingMode( GameObject exceptObject )
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			if( m_objects[i] != exceptObject )
			{
				m_objects[i].GetComponent<BaseWeapon>().BuildingMode();
			}
		}
	}

	public void DisableWeaponCollider()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			m_objects[i].GetComponent<BaseWeapon>().DisableCollider();
		}
	}

	public List<Monstro> GetAllMonsters()
	{
		List<Monstro> monsters = new List<Monstro>();
		for( int i = 0; i < m_objects.Count; i++ )
		{
			Monstro monstro = m_objects[i].GetComponent<Monstro>();
			if( monstro != null )
			{
				monsters.Add( monstro );
			}
		}
		return monsters;
	}

	public void DestroyAllHooksJoints()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			Hook hook = m_objects[i].GetComponent<Hook>();
			if( hook != null )
			{
				hook.DestroyHook();
			}
		}
	}

	public void AllGoblinsFatalityLayer()
	{
		for( int i = 0; i < m_objects.Count; i++ )
		{
			if( m_objects[i].GetComponent<GoblinCannon>() != null )
			{
				Functions.ChangeLayer( m_objects[i], "fatality" );
			}
		}
	}

	//--------------------------------------------------------------------------------------------------
	// sorting layers of the weapon in the mouse

	public void SetObjectSortingLayerRecursively( GameObject obj, string layerName )
	{
		// Inactive children are included, and if a renderer is set again its first stored layer is
		// kept.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>( true );
		for( int i = 0; i < renderers.Length; i++ )
		{
			if( !m_sortingLayers.ContainsKey( renderers[i] ) )
			{
				m_sortingLayers[renderers[i]] = renderers[i].sortingLayerName;
			}
			renderers[i].sortingLayerName = layerName;
		}
	}

	public void RestoreObjectSortingLayers( GameObject obj )
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>( true );
		for( int i = 0; i < renderers.Length; i++ )
		{
			string layerName;
			// Renderers with no stored layer keep the layer they have.
			if( m_sortingLayers.TryGetValue( renderers[i], out layerName ) )
			{
				renderers[i].sortingLayerName = layerName;
				m_sortingLayers.Remove( renderers[i] );
			}
		}
	}
}
