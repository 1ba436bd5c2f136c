/*
 * A weapon that switches gravity to zero for m_maxActiveTime seconds per shot. Trigger spends
 * ammo, clears any running gravity effect, calls Game.ZeroG and registers itself with
 * GravityManager. Update counts the active time; when it runs out, Update reverts the game and, if
 * this weapon is still the last changer, restores downward gravity. In hand mode, Update also
 * tests touches against the box collider to highlight the weapon and fire it.
 */
using UnityEngine;

public class ZeroGravity : BaseWeapon, GravityChanger
{
	public float m_maxActiveTime = 3f;
	private Animator m_anim;
	private float m_currActiveTime;
	private bool m_active;
	private Game m_game;
	private ZeroGSensor m_sensor;
	private CircleProgressor m_progressor;
	private GravityEffect m_gravityEffect;

	private bool m_handModeSelected;
	private GameObject m_mouseIcon;

	private bool m_inAttack;

	protected override void Start()
	{
		m_game = Game.instance;
		if (m_game == null)
			m_game = GameObject.Find ("Game").GetComponent<Game>();
		
		m_anim = transform.Find ("gravity_move").GetComponent<Animator> ();
		m_sensor = transform.Find ("sensor").GetComponent<ZeroGSensor> ();
		m_sensor.Init (this);

		m_progressor = transform.Find ("circle_progressor").GetComponent<CircleProgressor> ();
        ResetProgressorLayer();
	    
        // Found by scene name, so Start throws if no GravityEffect object exists.
        m_gravityEffect = GameObject.Find("GravityEffect").GetComponent<GravityEffect>();

        base.Start ();

		// Set after base.Start, so this value replaces whatever the base sets during its own
		// start.
		m_needFollowRagdollParts = false;

		m_mouseIcon = transform.Find ("mouseButtonIcon").gameObject;
		m_mouseIcon.SetActive (false);
	}

	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		switch (m_lvl) {
		case 1:
			break;
		case 2:
			// Level 2 doubles the ammo multiplier; other levels keep the current value.
			m_maxAmmoMultipler = 2.0f;
			break;
		}
	}

	private void UpdateMouseIcon()
	{
		if (m_handModeSelected)
		{			
			Vector3 mousePosition = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
			mousePosition.z = 0f;

			m_mouseIcon.transform.position = mousePosition;
		}
	}

	void Update()
	{
		UpdateMouseIcon ();

		if (m_active)
		{
			m_currActiveTime += Time.deltaTime;
			// With the default of 3 seconds, the shot ends on the first frame whose accumulated
			// time exceeds 3.
			if (m_currActiveTime > m_maxActiveTime)
			{
				m_active = false;
				ChangeState (BaseWeapon.S_AIM);
                m_game.ReduceZeroG();
                m_anim.SetBool("activated", false);

				if (m_inAttack)
					SetActiveIdleSound (false);

				m_inAttack = false;

                // Gravity is restored only if no other changer has taken over since this one
                // fired.
                if (GravityManager.lastGravityChanger == this)
                {
                    GravityManager.lastGravityChanger = null;
                    GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);
                }
					
			}
		}

		// hand mode
		if (GameMode.IsHandMode() && Game.state == "play")
		{
			Vector3 worldPosition = new Vector3();
			// Without a touch, the position stays at the origin. Its z is matched to the weapon's
			// so that the bounds test works in the weapon's plane.
			if (Input.touchCount > 0)
				worldPosition = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
			
			worldPosition.z = transform.position.z;

			BoxCollider2D col = GetComponent<BoxCollider2D> ();

			// The collider is enabled only for this test, since a disabled collider reports empty
			// bounds, and it is disabled again right after.
			col.enabled = true;

			if (!GUIManager.instance.isHandModeWeaponsGUIShowing && col.bounds.Contains(worldPosition))
			{
				if(!m_handModeSelected)
				{
					m_handModeSelected = true;

					m_gridElement.ShowSelection ();
					m_mouseIcon.SetActive (true);
				}

				bool mouseButtonDown = false;

				if (Input.touchCount > 0)
					mouseButtonDown = true;

				// Any touch inside the bounds fires at part type 7 with forceTrigger set, which
				// skips the dead-part check.
				if (mouseButtonDown)
				{
					Trigger (m_ragdoll.GetPartByType(7), true);

					// achievement
					Achievement307.Complete();
				}
			} else
			{
				if (m_handModeSelected)
				{
					m_handModeSelected = false;

					m_gridElement.HideSelection ();
					m_mouseIcon.SetActive (false);
				}
			}

			col.enabled = false;
		}
	}

	public void SetActiveIdleSound(bool value)
	{
		if (value)
		{
			if(_audioSource != null)
			{
				// _fakeIdlePlay pairs the sounds, so the end sound plays only after a start sound
				// has played.
				_fakeIdlePlay = true;
				SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.GRAVITY_NULL_START, 0.8f, true);
			}
		}
		else
		{
			if(_audioSource != null && _fakeIdlePlay)
			{
				_fakeIdlePlay = false;
				SoundManager.PlaySoundWeapon(_audioSource, WeaponSoundType.GRAVITY_NULL_END, 0.8f, true);
			}
		}
	}


	private bool _fakeIdlePlay = false;

	protected override void Attack(RagdollPart _part, float distance)
	{
		
	}

	public void Trigger(RagdollPart _part, bool forceTrigger = false)
	{
        // forceTrigger bypasses the dead-part check. A shot also needs the weapon inactive and
        // ammo above 0, so triggers while it is active do nothing.
        if (forceTrigger || !_part.isDead)
		{
			if (!m_active && m_ammo > 0)
			{				
	            // play mode
	            if (m_gravityEffect.IsInGravityEffect())
	            {
	                // Any active gravity effect is removed before zero gravity takes over.
	                GravitySelector.RemoveGravityEffect();
	            }

				Shot (_part, 0f, true);
				
	            m_active = true;
	            m_currActiveTime = 0;
	            m_game.ZeroG();

                GravityManager.lastGravityChanger = this;
                GravityManager.instance.ChangeGravity(GravityDirection.ZERO, false);

	            m_anim.SetBool("activated", true);

				Achievement109.Progress();
				// The progressor is updated with m_ammo as it stands after Shot.
				m_progressor.SetVals(m_ammo, m_maxAmmo);

				Achievement78.Progress (m_gridElement.GetWeaponType());

				if (!m_inAttack)
					SetActiveIdleSound (true);

				m_inAttack = true;
			}
		}
	}

	protected override void ResetForBuildingMode()
	{
		m_handModeSelected = false;

		m_active = false;
		m_anim.SetBool("activated", false);
		// Building mode shows full ammo and restores downward gravity only if a shot was still
		// running.
		m_progressor.SetVals(m_maxAmmo, m_maxAmmo);

		if (m_inAttack)
		{
			SetActiveIdleSound (false);

			GravityManager.instance.ChangeGravity(GravityDirection.DOWN, false);

		}

		m_inAttack = false;
	}

    public override void SetProgressorLayer(string _layerName)
    {
        base.SetProgressorLayer(_layerName);

        transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }

    public override void ResetProgressorLayer()
    {
        base.ResetProgressorLayer();

        // While the weapon is held by the mouse, m_progressor keeps its current layer.
        if (m_isInMouse)
            return;

        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }

	
}
