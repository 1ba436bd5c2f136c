/*
 * Common state for purchasable weapons: attack-delay timing, price, type, outline object and audio
 * source. Start finds an AudioSource on the object or its children and hides the outline object;
 * Update advances the timer that subclasses compare with m_attackDelay. Purchases go through
 * IsCanBeBought, which defers to an active weapon formation, and Buy, which charges m_price.
 * isCanAttack allows attacks only while the hand-mode weapons GUI is hidden and the pointer lies
 * in the game area.
 */
using System.Collections.Generic;
using UnityEngine;

public class HM_BaseWeapon : MonoBehaviour
{
	[SerializeField]
	protected float m_attackDelay = 0.2f;

	public float m_damage = 120;

	public float m_weaponSizeY = 0.4f;

	public int m_price = 50;

	[Space( 10 )]
	[SerializeField]
	protected float m_priceOffset = 0.5f;

	[Space( 10 )]
	[SerializeField]
	protected HM_WeaponType m_type;

	[SerializeField]
	protected GameObject m_objForOutline;

	/// <summary>
	/// Seconds since the last attack; grows in Update and is reset to zero by the code that fires.
	/// </summary>
	protected float m_currAttackDelay;

	/// <summary>
	/// Object whose position GetPosition reports; when it is null GetPosition falls back to this
	/// transform.
	/// </summary>
	protected GameObject m_aimObj;

	protected AudioSource _audioSource;

	protected virtual void Start()
	{
		_audioSource = gameObject.GetComponent<AudioSource>();

		if( _audioSource == null )
		{
			_audioSource = gameObject.GetComponentInChildren<AudioSource>();
		}

		InitOutline();

		m_aimObj = gameObject;
	}

	protected virtual void Update()
	{
		m_currAttackDelay += Time.deltaTime;
	}

	/// <summary>
	/// Moves each balloon the game reports as attached to obj (this object when obj is null) to
	/// pos.
	/// </summary>
	public virtual void TeleportBalloon( Vector3 pos, GameObject obj = null )
	{
		GameObject targetObj = obj;

		if( targetObj == null )
		{
			targetObj = gameObject;
		}

		List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj( targetObj );

		balloons.ForEach( x =>
		{
			x.TeleportationoOnObject( pos );
		} );
	}

	/// <summary>
	/// Each balloon on obj (or on this object when null) caches its current position.
	/// </summary>
	public virtual void CachBalloonPos( GameObject obj = null )
	{
		GameObject targetObj = obj;

		if( targetObj == null )
		{
			targetObj = gameObject;
		}

		List<HM_Balloon> balloons = Game.instance.GetBalloonsOnObj( targetObj );

		balloons.ForEach( x =>
		{
			x.CachePosition();
		} );

	}

	protected bool isCanAttack()
	{
		bool isHandMode = GUIManager.instance.isHandModeWeaponsGUIShowing;

		bool isInGameArea = IsInGameArea();

		return !isHandMode && isInGameArea;
	}

	private bool IsInGameArea()
	{
		// Reads Input.mousePosition rather than a touch position.
		Vector3 mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint( Input.mousePosition );

		mousePos.z = 0;

		return Game.instance.IsInGameArea( mousePos );
	}

	public HM_WeaponType type
	{
		get
		{
			return m_type;
		}
	}

	public float priceOffset
	{
		get
		{
			return m_priceOffset;
		}
	}

	/// <summary>
	/// With a formation active, buying is allowed while its shooting count is positive or it
	/// reports isCanBeBought, and each allowed call increments that count, so calling this has a
	/// side effect; without a formation it only asks PlayerMoney whether m_price is affordable.
	/// </summary>
	public bool IsCanBeBought()
	{
		if( HM_WeaponFormation.instance.m_type != WeaponFormationType.NONE )
		{
			if( HM_WeaponFormation.instance.shootingCount > 0 )
			{
				HM_WeaponFormation.instance.IncShootingCount();

				return true;
			}
			else
			{
				if( HM_WeaponFormation.instance.isCanBeBought )
				{
					HM_WeaponFormation.instance.IncShootingCount();

					return true;
				}
				else
				{
					return false;
				}
			}
		}

		return PlayerMoney.CanBuy( m_price );
	}

	protected void Buy()
	{
		PlayerMoney.Buy( m_price );
	}

	public GameObject GetOutlineObject()
	{
		return m_objForOutline;
	}

	/// <summary>
	/// Puts the outline object on the Ignore Raycast layer; ResetOutline moves it back to
	/// hide_weapon.
	/// </summary>
	public virtual void ConfigOutline()
	{
		Functions.ChangeLayer( m_objForOutline, "Ignore Raycast" );

	}

	public virtual void ResetOutline()
	{
		Functions.ChangeLayer( m_objForOutline, "hide_weapon" );
	}

	public virtual Vector3 GetPosition()
	{
		if( m_aimObj )
		{
			return m_aimObj.transform.position;
		}

		return transform.position;
	}

	protected void InitOutline()
	{
		// An assigned outline object wins; otherwise a child named forOutline is used. Either one
		// starts inactive.
		if( m_objForOutline == null && transform.Find( "forOutline" ) != null )
		{
			m_objForOutline = transform.Find( "forOutline" ).gameObject;
		}

		if( m_objForOutline != null )
		{
			m_objForOutline.SetActive( false );
		}
	}

	public AudioSource audioSource
	{
		get
		{
			return _audioSource;
		}
	}
}
