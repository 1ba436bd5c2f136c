/*
 * A scene singleton that spawns hand-mode weapons and reward boxes. CreateWeapon picks the prefab
 * whose HM_BaseWeapon type matches and charges gold weapons against Game's armory count unless the
 * full version is owned. It then replaces and destroys the current weapon, places the new one at
 * the mouse and updates the GUI and formation. Spawned weapons are kept in m_weapons for lookups
 * by type and bulk calls such as AllBombsExitWater. instance is set in Start and cleared in
 * OnDestroy, so it is null before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_WeaponCreater : MonoBehaviour 
{
	public GameObject m_BoxAppearFX;
	public GameObject m_box1Pref;
	public GameObject m_box2Pref;
	public GameObject m_box3Pref;
	public GameObject m_box4Pref;
	
	static HM_WeaponCreater m_instance;
	GameObject m_currentWeap;
	[SerializeField]
	List<GameObject> m_weaponPrefs = new List<GameObject>();
	List<GameObject> m_weapons      = new List<GameObject>();

	HM_WeaponFormation m_weaponFormation;

	/// <summary>
	/// Being static, it outlives this instance, so TryCreateLastUsedWeapon can restore the type on
	/// a later instance.
	/// </summary>
	static HM_WeaponType m_lastType = HM_WeaponType.NONE;

	const float MAX_MATCH_3_DELAY = 3f;
	/// <summary>
	/// Counts up every frame; only CreateBalloon resets it.
	/// </summary>
	float m_match3Time = 0;

	void Start() 
	{
		m_instance = this;
		m_weaponFormation = GameObject.Find("HM_WeaponFormation").GetComponent<HM_WeaponFormation>();
	}

	void Update()
	{
		m_match3Time += Time.deltaTime;
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	public static HM_WeaponCreater instance
	{
		get{ return m_instance;}
	}

	public void CreateMinigun()
	{
		CreateWeapon(HM_WeaponType.MINIGUN);
	}

	public void CreateCrossbow()
	{
		CreateWeapon(HM_WeaponType.CROSSBOW);
	}

	public void CreateAxe()
	{
		CreateWeapon(HM_WeaponType.AXE);
	}

	public void CreateMace()
	{
		CreateWeapon(HM_WeaponType.MACE);
	}

	public void CreateDagger()
	{
		CreateWeapon(HM_WeaponType.DAGGER);
	}

	public void CreateBomb()
	{
		CreateWeapon(HM_WeaponType.BOMB);
	}

	public void CreateShotgun()
	{
		CreateWeapon(HM_WeaponType.SHOTGUN);
	}

	public void CreateStickyBomb()
	{
		CreateWeapon(HM_WeaponType.STICKY_BOMB);
	}

	public void CreateRocket()
	{
		CreateWeapon(HM_WeaponType.ROCKET);
	}

	public void CreateFireDragon()
	{
		CreateWeapon(HM_WeaponType.FIRE_DRAGON);
	}

	public void CreateIceDragon()
	{
		CreateWeapon(HM_WeaponType.ICE_DRAGON);
	}

	public void CreateBlackhole()
	{
		CreateWeapon(HM_WeaponType.BLACKHOLE);
	}

	public void CreateSpider()
	{
		CreateWeapon(HM_WeaponType.SPIDER);
	}

	public void CreateBalloon()
	{
		CreateWeapon(HM_WeaponType.BALLOON);
		m_match3Time = 0f;
	}

	public void CreateFreeHand()
	{
		CreateWeapon(HM_WeaponType.FREE_HAND);
	}

	public void CreateRope()
	{
		CreateWeapon(HM_WeaponType.ROPE);
	}

	public void CreateTesla()
	{
		CreateWeapon(HM_WeaponType.TESLA);
	}

	public void CreateFish()
	{
		CreateWeapon(HM_WeaponType.FISH);
	}

	public void CreateSpear()
	{
		CreateWeapon(HM_WeaponType.SPEAR);
	}

	public void CreateGoblin()
	{
		CreateWeapon(HM_WeaponType.GOBLIN);
	}

	public void CreateMonstro()
	{
		CreateWeapon(HM_WeaponType.MONSTRO);
	}

	public void CreateFan()
	{
		CreateWeapon(HM_WeaponType.FAN);
	}

	public void CreateBolt()
	{
		CreateWeapon(HM_WeaponType.BOLT);
	}

	public void CreateBarrel()
	{
		// Asking for a barrel while one is already current does nothing.
		if(m_currentWeap != null && m_currentWeap.GetComponent<HM_BaseWeapon>().type == HM_WeaponType.BARREL) return;

		GameObject go = CreateWeapon(HM_WeaponType.BARREL);
	}

	GameObject CreateBox (Vector2 pos, GameObject pref)
	{
		GameObject chestAppear = Instantiate (m_BoxAppearFX, pos, new Quaternion (0f, 0f, 0f, 0f));
		GameObject chest = Instantiate(pref, pos, new Quaternion(0f, 0f, 0f, 0f));
		// The appear effect is given the chest it belongs to.
		chestAppear.GetComponent<BoxAppearFX> ().Init (chest);
		return chest;
	}

	public GameObject CreateBox1(Vector2 pos)
	{
		return CreateBox (pos, m_box1Pref);
	}

	public GameObject CreateBox2(Vector2 pos)
	{
		return CreateBox (pos, m_box2Pref);
	}

	public GameObject CreateBox3(Vector2 pos)
	{
		return CreateBox (pos, m_box3Pref);
	}

	public GameObject CreateBox4(Vector2 pos)
	{
		return CreateBox (pos, m_box4Pref);
	}

	public GameObject CreateWeapon(HM_WeaponType type, bool silent = false)
	{
		// m_weaponPrefs must hold a prefab of this type, and each prefab must carry HM_BaseWeapon;
		// otherwise Find or the lambda yields null and this line fails.
		GameObject go = Instantiate(m_weaponPrefs.Find(x => x.GetComponent<HM_BaseWeapon>().type == type));

		// A silent call skips the charge, replacement, positioning and GUI, so the weapon is
		// tracked but does not become current.
		if(!silent)
		{
			bool same = false;
			// Picking the same type as the current weapon again is free.
			if(m_currentWeap != null && m_currentWeap.GetComponent<HM_BaseWeapon>().type == type)
			{
				same = true;
			}

			// Example: with 2 armory charges, picking MACE over a different weapon leaves 1. At 0
			// the buy menu opens, the clone is destroyed and null is returned, so callers must
			// handle null.
			if(GoldWeapon(type) && !IAPManager.HasFullVersion() && !same)
			{
				if(Game.instance.goldWeaponsArmory > 0)
				{
					Game.instance.goldWeaponsArmory--;
				}
				else
				{
					Game.instance.CreateBuyFullVersionMenu();
					
					Destroy(go);
					return null;
				}
			}

			// The charge is settled before this point, so a refused purchase leaves the old
			// current weapon in place.
			if(m_currentWeap != null)
			{
				m_weapons.Remove(m_currentWeap);
				Destroy(m_currentWeap);
			}
			m_currentWeap = go;

			m_lastType = type;

			Vector3 pos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
			pos.z = 0;
			m_currentWeap.transform.position = pos;

			GUIManager.instance.HideHandModeWeapons();
			GUIManager.instance.handModeWeaponsGUI.SelectWeapon(type);

			// These four types turn the formation off and disable its buttons; every other type
			// restores the formation and refreshes the weapon in it.
			if(type == HM_WeaponType.AXE || type == HM_WeaponType.MACE || type == HM_WeaponType.BLACKHOLE || type == HM_WeaponType.BALLOON)
			{
				m_weaponFormation.FormationOff();
				GUIManager.instance.handModeWeaponsGUI.EnableFormationButtons(false);
			}
			else
			{
				m_weaponFormation.RestoreFormation();
				GUIManager.instance.handModeWeaponsGUI.EnableFormationButtons(true);
				m_weaponFormation.UpdateWeaponInFormation();
			}

		}

		// A barrel gets its Init call instead of the price display.
		if (type == HM_WeaponType.BARREL)
		{
			go.GetComponent<HM_Barrel>().Init();
		}
		else
		{
			HM_WeaponPrice.instance.Show();
		}

		m_weapons.Add(go);

		return go;
	}

	public void DestoryWeapon(GameObject weap)
	{
		m_weapons.Remove(weap);
		Destroy(weap);
	}

	public void SetCurrentWeapon(GameObject weapon)
	{
		// This replaces the reference only; the weapon is not added to m_weapons.
		m_currentWeap = weapon;
	}

	public GameObject currentWeapon
	{
		get{ return m_currentWeap;}
	}

	public void DestroyCurrentWeapon()
	{
		// The field is not cleared and the weapon stays in m_weapons. After Unity destroys it at
		// the end of the frame, Unity's == null is true for it.
		if(m_currentWeap != null)
			Destroy(m_currentWeap);
	}

	public List<GameObject> GetHMWeapons(params HM_WeaponType[] types)
	{
		List<GameObject> hmWeaps = new List<GameObject>();
		
		for(int i = 0; i < types.Length; i++)
		{
			// Results follow the order of types, and a type passed twice is listed twice.
			hmWeaps.AddRange(GetHMWeapons(types[i]));
		}
		
		return hmWeaps;
	}

	public List<GameObject> GetHMWeapons(HM_WeaponType type)
	{
		List<GameObject> hmWeaps = new List<GameObject>();
		
		for(int i = 0; i < m_weapons.Count; i++)
		{
			// Unity's == null also catches destroyed weapons still in the list.
			if(m_weapons[i] == null) continue;
			
			HM_BaseWeapon weap = m_weapons[i].GetComponent<HM_BaseWeapon>();
			if(weap != null && weap.type == type)
			{
				hmWeaps.Add(m_weapons[i]);
			}
		}
		
		return hmWeaps;
	}

	public HM_WeaponType currentWeaponType
	{
		get
		{
			if(m_currentWeap == null) return HM_WeaponType.NONE;
			
			return m_currentWeap.GetComponent<HM_BaseWeapon>().type;
		}
	}

	public void TryCreateLastUsedWeapon()
	{
		if(m_lastType != HM_WeaponType.NONE)
			CreateWeapon(m_lastType);
	}

	bool GoldWeapon(HM_WeaponType type)
	{
		// Every type is gold unless listed below. For example, DAGGER is free and TESLA is gold.
		bool res = true;

		switch(type)
		{
			case HM_WeaponType.AXE:
			case HM_WeaponType.DAGGER:
			case HM_WeaponType.SHOTGUN:
			case HM_WeaponType.SPIDER:
			case HM_WeaponType.FREE_HAND:
			res = false;
			break;

		}

		return res;
	}

	public void AllBombsExitWater()
	{
		for(int i = 0; i < m_weapons.Count; i++)
		{
			if(m_weapons[i] == null) continue;
			
			HM_Bomb weap = m_weapons[i].GetComponent<HM_Bomb>();
			if(weap != null)
			{
				// Applies to every tracked weapon that has an HM_Bomb component.
				weap.SetInWater(false);
			}
		}
	}
}
