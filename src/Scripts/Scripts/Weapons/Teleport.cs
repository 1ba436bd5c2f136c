/*
 * Runs a portal weapon that attaches to a floor, ceiling or side wall. In play mode it derives a
 * direction from its grid placement, enables its wall colliders, starts the gravity sensor, and
 * passes the wall brick found by a raycast in that direction to WallManager.Divide. Building mode
 * turns these off again and resets the sensor and the TeleportManager. Other components drive the
 * portal animation through ChangeAnim, the two trigger methods or the animator property. A
 * fatality block appears when the fatality wait begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Teleport : BaseWeapon
{
	/// <summary>
	/// Values for state (GRAVITATION_*) and for ChangeAnim (ANIM_*); the two sets share one int
	/// range but are stored in separate fields.
	/// </summary>
	public const int GRAVITATION_FROM = 0;
    public const int GRAVITATION_IN = 1;
    public const int ANIM_IN = 2;
    public const int ANIM_OUT = 3;
    public const int ANIM_NORMAL = 4;
    [SerializeField]
    private GameObject m_fatalityBlock;
    /// <summary>
    /// Read and written by other code through state; starts at GRAVITATION_IN.
    /// </summary>
    private int m_teleportState = GRAVITATION_IN;
    private int m_animState = ANIM_NORMAL;
    private Vector2 m_direction = new Vector2 ();

    private Animator m_animator;
	/// <summary>
	/// Must be supplied through SetCurrTeleportAnim before Start, which looks up the animator,
	/// camera and front part beneath it.
	/// </summary>
	private GameObject m_teleportAnim;
	private GameObject m_cameraFonFront;
	private GameObject m_frontPart;
	[SerializeField]
	private List<BoxCollider2D> m_walls = new List<BoxCollider2D>();

	private bool m_isFirst;
    /// <summary>
    /// Last rotation seen; FixedUpdate compares against it so UpdateFXRotation runs only when the
    /// rotation changes.
    /// </summary>
    private Vector3 m_oldAngles = new Vector3();

	private Vector2 m_partPos = new Vector2();
    private Bounds m_gravityBounds = new Bounds();
    private Vector2 m_gravityImpuls = new Vector2(0, -0.015f);

	private TeleportManager m_teleportManager;

	/// <summary>
	/// Front part's starting x scale, reused to flip it for mirrored dungeon portals.
	/// </summary>
	private float m_frontPartStartXScale;

	private GameObject m_anchor;

	protected override void Start ()
	{
		base.Start ();
        m_animator = m_teleportAnim.transform.Find("portal_animation_holder").gameObject.GetComponent<Animator>();
		m_cameraFonFront = m_teleportAnim.transform.Find ("Camera").gameObject;
		m_frontPart = m_teleportAnim.transform.Find ("frontPart").gameObject;
		// Draws the front part on the FX sorting layer at order 149.
		m_frontPart.GetComponent<MeshRenderer> ().sortingLayerName = "FX";
		m_frontPart.GetComponent<MeshRenderer> ().sortingOrder= 149;
		m_frontPartStartXScale = m_frontPart.transform.localScale.x;
		m_teleportManager = GameObject.Find ("Managers").GetComponent<TeleportManager>();
		GameObject.Find ("Canvas").GetComponent<GUIManager> ().GetBuildingGUI ().DisableTeleportButton ();
		MaskManager.needMask++;
		UpdateFXRotation();
		Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
		m_anchor = transform.Find("anchor").gameObject;
		// The walls stay off until PlayMode.
		m_walls.ForEach(x => x.enabled = false);
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch(m_lvl)
		{
		case 1:
			break;
		case 2:
			break;
		}
		// No level changes anything here beyond showing the grid zones.
		m_grid.SetZonesVisible(true, false);
	}

	protected override void FixedUpdate ()
	{
		base.FixedUpdate ();

		if (m_oldAngles != transform.eulerAngles) {
			m_oldAngles = transform.eulerAngles;
			UpdateFXRotation ();
		}
	}

	public override void BuildingMode ()
	{
		base.BuildingMode ();
		m_walls.ForEach(x => x.enabled = false);
		ChangeAnim (ANIM_NORMAL);
		// StopAllCoroutines below also cancels a pending fatality-block reveal.
		transform.Find ("teleportWalls").Find("sensorGravity").GetComponent<TeleportGravitySensor>().Reset();
		m_cameraFonFront.SetActive (false);
		m_frontPart.SetActive (false);
		m_teleportManager.Reset ();
		StopAllCoroutines ();
	}

	public override void PlayMode ()
	{
		base.PlayMode ();
		m_walls.ForEach(x => x.enabled = true);
		m_fatalityBlock.SetActive (false);
		transform.Find ("teleportWalls").Find("sensorGravity").gameObject.GetComponent<TeleportGravitySensor>().PlayMode();
		m_cameraFonFront.SetActive (true);
		m_frontPart.SetActive (true);
		RaycastHit2D brick;
		brick = new RaycastHit2D();
		int placement = gameObject.GetComponent<GridElement> ().GetMyPlacement ();
		// Maps placement to a direction: floor gives down, ceiling up, left wall left, right wall
		// right; any other placement keeps the previous value.
		switch (placement)
		{
		case GridElement.PLACEMENT_FLOOR:
			m_direction = Vector2.down;
			break;
		case GridElement.PLACEMENT_CEILING:
			m_direction = Vector2.up;
			break;
		case GridElement.PLACEMENT_L_WALL:
			m_direction = Vector2.left;
			break;
		case GridElement.PLACEMENT_R_WALL:
			m_direction = Vector2.right;
			break;
		}

		Transform runner = transform.Find ("teleportWalls").Find ("wallForDisco");
		// On side walls this child is moved to local x -0.17.
		if (placement == GridElement.PLACEMENT_L_WALL || placement == GridElement.PLACEMENT_R_WALL) {
			runner.localPosition = new Vector3 (-0.17f, runner.localPosition.y, runner.localPosition.z);
		}

        gameObject.transform.Find("teleportWalls").Find("sensorGravity").GetComponent<TeleportGravitySensor>().Init();

        // Keeps the last hit in the result array whose collider is both tagged and named walls. If
        // none matches, brick stays default and its collider is null.
        RaycastHit2D[] _arrRaycast = Physics2D.RaycastAll ((Vector2)gameObject.transform.position, m_direction);
		for (int i = 0; i < _arrRaycast.Length; i++) {
			if (_arrRaycast [i].collider.gameObject.tag == "walls" && _arrRaycast [i].collider.gameObject.name == "walls") {
				brick = _arrRaycast [i];
			}
		}

		GameObject.Find ("walls").gameObject.GetComponent<WallManager> ().Divide (placement, gameObject.transform.position, 2.1f, brick.collider as BoxCollider2D);
		// Dungeon portals place the front part to match the mirroring: a negative x scale puts it
		// at local x 1.32 with flipped scale, otherwise it goes to -0.8. Hand mode uses z 0
		// instead of -0.2.
		if (isDungeon) {
			float defaultZ = -0.2f;
			if (GameMode.IsHandMode ()) {
				defaultZ = 0f;
			}
			if (transform.localScale.x < 0) {
				m_frontPart.transform.localPosition = new Vector3 (1.32f, -0.095f, defaultZ);
				Vector3 scale = m_frontPart.transform.localScale;
				scale.x = -m_frontPartStartXScale;
				m_frontPart.transform.localScale = scale;
			} else {
				m_frontPart.transform.localPosition = new Vector3 (-0.8f, -0.095f, defaultZ);
				Vector3 scale = m_frontPart.transform.localScale;
				scale.x = m_frontPartStartXScale;
				m_frontPart.transform.localScale = scale;
			}
		}
		MaskManager mm = GameObject.Find ("MaskManager").GetComponent<MaskManager>();
		mm.NeedGenerateMask ();
	}

	public override void FatalityWaitMode()
	{
		base.FatalityWaitMode();
		// Shows the block at once when the ragdoll is in the center area, otherwise after 0.2 s.
		if (Game.instance.IsInCenterArea(Game.instance.GetRagdollPos()))
		{
			StartCoroutine(ShowFatalityBlock(0.0f));
		}
		else
		{
			StartCoroutine(ShowFatalityBlock(0.2f));
		}
	}

	IEnumerator ShowFatalityBlock(float offset)
    {
        yield return new WaitForSeconds(offset);
        m_fatalityBlock.SetActive(true);
    }

    private void UpdateGravity()
    {
    }

    private void GravityIN()
    {
        bool flag = false;
        Vector3 center = new Vector3();
        for (int i = 0; i < m_ragdollParts.Count; i++)
        {
            m_partPos = m_ragdollParts[i].rigidbody.position;
            m_gravityBounds.size = new Vector3(2f, 3f, 0f);
            m_gravityBounds.center = new Vector3(gameObject.transform.position.x + m_gravityBounds.size.x / 2, gameObject.transform.position.y + m_gravityBounds.size.y / 2, 0);
            if ((m_gravityBounds.Intersects(m_ragdollParts[i].gameObject.GetComponent<BoxCollider2D>().bounds)) && !flag)
            {
                flag = true;
            }
        }
    }

    private void GravityFROM()
    {
        for (int i = 0; i < m_ragdollParts.Count; i++)
        {
            m_partPos = m_ragdollParts[i].rigidbody.position;
            m_gravityBounds.size = new Vector3(2f, 3f, 0f);
            m_gravityBounds.center = new Vector3(gameObject.transform.position.x + m_gravityBounds.size.x / 2, gameObject.transform.position.y - m_gravityBounds.size.y / 2, 0);
            if (m_gravityBounds.Intersects(m_ragdollParts[i].gameObject.GetComponent<BoxCollider2D>().bounds))
            {
				m_ragdollParts[i].SetImpuls(m_direction * m_gravityImpuls.magnitude);
            }
        }
    }

    /// <summary>
    /// Sets the in and out bools for the requested state and skips repeats. ANIM_IN and ANIM_OUT
    /// each raise one bool and lower the other, and ANIM_NORMAL lowers both. Any other value
    /// changes no bool but is still stored, so the next ANIM value always goes through.
    /// </summary>
    public void ChangeAnim(int _state)
    {
        if (m_animState == _state)
        {
            return;
        }

        switch (_state)
        {
            case ANIM_IN:
                m_animator.SetBool("out", false);
                m_animator.SetBool("in", true);
                break;
            case ANIM_OUT:
                m_animator.SetBool("out", true);
                m_animator.SetBool("in", false);
                break;
            case ANIM_NORMAL:
                m_animator.SetBool("out", false);
                m_animator.SetBool("in", false);
                break;
        }

        m_animState = _state;
    }

    public void SetCurrTeleportAnim(GameObject _anim)
    {
        m_teleportAnim = _anim;
    }

    public int state
    {
        get
        {
            return m_teleportState;
        }
        set
        {
            m_teleportState = value;
        }
    }

    public Vector2 direction
    {
        get
        {
            return m_direction;
        }
    }

	public void SetAsFirst()
	{
		m_isFirst = true;
	}

	public bool IsFirst()
	{
		return m_isFirst;
	}

	public void PlaySoundIn()
	{
		// When PlayInTeleport returns true, a roll of 1 to 100 below 4 adds a Wilhelm scream, a 3
		// in 100 chance.
		bool illBwilhelm = WeaponSound.PlayInTeleport (_audioSource, 1f, m_isDungeon);
		bool noWhGameMoment = true;
		if (noWhGameMoment && illBwilhelm) {
			int b = Random.Range (1, 101);
			if (b < 4) {
				SoundManager.PlaySoundWeapon (_audioSource, WeaponSoundType.WILHELM_SCREAM, 1f, true, true);
			}
		}
	}

	public void PlaySoundOut()
	{
		// Dungeon portals use a different out sound at half volume.
		if (!m_isDungeon) {
			SoundManager.PlaySoundWeapon (_audioSource, WeaponSoundType.TELEPORT_OUT, 1f, true, true);
		} else {
			SoundManager.PlaySoundWeapon (_audioSource, WeaponSoundType.M_PORTAL, 0.5f, true, true);
		}
	}

	private void OnDestroy()
	{
		if (MaskManager.needMask > 0) {
			MaskManager.needMask--;
		}
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}

	private void UpdateFXRotation()
	{
	}

	public Vector3 GetAnchorPos()
	{
		return m_anchor.transform.position;
	}

	public Animator animator
	{
		get
		{
			return m_animator;
		}
	}

	/// <summary>
	/// One-shot triggers, separate from the in and out bools set by ChangeAnim.
	/// </summary>
	public void SetInTriger()
	{
		m_animator.SetTrigger ("in_t");
	}

	public void SetOutTriger()
	{
		m_animator.SetTrigger ("out_t");
	}
}
