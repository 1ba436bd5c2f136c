/*
 * Arranges copies of the current hand weapon around it as a triangle or circle, reached through a
 * static instance. FormationTriangle and FormationCircle record the shape and copy count, rebuild
 * the copies and update the GUI. FormationOff destroys the copies but keeps that choice.
 * RestoreFormation only sets the shape back, so copies return on the next UpdateWeaponInFormation.
 * FormationNone forgets the choice. Each LateUpdate zeroes the shooting count and moves the
 * following copies to the leader plus their offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class HM_WeaponFormation : MonoBehaviour 
{
	const float FORMATION_DISTANCE = 1f;

	static HM_WeaponFormation m_instance;

	/// <summary>
	/// The shape in force; NONE stops LateUpdate from moving copies and UpdateWeaponInFormation
	/// from making them.
	/// </summary>
	public WeaponFormationType m_type = WeaponFormationType.NONE;

	/// <summary>
	/// The shape chosen, left alone by FormationOff so RestoreFormation can bring it back.
	/// </summary>
	WeaponFormationType m_selectedType = WeaponFormationType.NONE;
	int m_weaponsCount = 0;
	int m_shootingCount = 0;

	List<GameObject> m_objs = new List<GameObject>();

	void Start() 
	{
		// Set in Start, so instance is still null during other objects' Awake.
		m_instance = this;
	}

	void LateUpdate()
	{
		// one volley per frame: the first weapon that shoots checks the money for the whole formation
		m_shootingCount = 0;

		if(m_type == WeaponFormationType.NONE) return;

		GameObject leader = HM_WeaponCreater.instance.currentWeapon;
		if(leader == null) return;

		for(int i = 0; i < m_objs.Count; i++)
		{
			if(m_objs[i] == null) continue;

			HM_BaseRangedWeapon ranged = m_objs[i].GetComponent<HM_BaseRangedWeapon>();
			// A copy whose weapon reports needUpdatePosAndAim false stays where it is; a copy with
			// no HM_BaseRangedWeapon always follows.
			if(ranged != null && !ranged.needUpdatePosAndAim) continue;

			Vector3 pos = leader.transform.position + GetOffset(i);
			// Keeps the copy's own z, so only x and y follow the leader.
			pos.z = m_objs[i].transform.position.z;
			m_objs[i].transform.position = pos;
		}
	}

	void OnDestroy()
	{
		m_instance = null;
	}

	public static HM_WeaponFormation instance
	{
		get{ return m_instance;}
	}

	public List<GameObject> objs
	{
		get{ return m_objs;}
	}

	public int shootingCount
	{
		get{ return m_shootingCount;}
	}

	public void IncShootingCount()
	{
		m_shootingCount++;
	}

	public bool isCanBeBought
	{
		get
		{
			GameObject leader = HM_WeaponCreater.instance.currentWeapon;
			if(leader == null) return false;

			// The price covers the leader and every copy: a price of 10 with 2 copies needs 30.
			return PlayerMoney.CanBuy(leader.GetComponent<HM_BaseWeapon>().m_price * (m_weaponsCount + 1));
		}
	}

	public void FormationTriangle(int weaponsCount)
	{
		SetFormation(WeaponFormationType.TRIANGLE, weaponsCount);
	}

	public void FormationCircle(int weaponsCount)
	{
		SetFormation(WeaponFormationType.CIRCLE, weaponsCount);
	}

	public void FormationNone(bool updateGUI)
	{
		m_selectedType = WeaponFormationType.NONE;
		m_weaponsCount = 0;
		FormationOff();

		if(updateGUI)
			GUIManager.instance.handModeWeaponsGUI.SelectFormation(WeaponFormationType.NONE, 0);
	}

	void SetFormation(WeaponFormationType type, int weaponsCount)
	{
		m_selectedType = type;
		m_weaponsCount = weaponsCount;
		m_type = type;

		UpdateWeaponInFormation();

		GUIManager.instance.handModeWeaponsGUI.SelectFormation(type, weaponsCount);
	}

	public void FormationOff()
	{
		m_type = WeaponFormationType.NONE;
		DestroyObjs();
	}

	public void RestoreFormation()
	{
		m_type = m_selectedType;
	}

	public void UpdateWeaponInFormation()
	{
		DestroyObjs();

		GameObject leader = HM_WeaponCreater.instance.currentWeapon;
		if(m_type == WeaponFormationType.NONE || leader == null) return;

		HM_WeaponType type = leader.GetComponent<HM_BaseWeapon>().type;

		// Copies take the leader's type when built; after the current weapon changes, this must
		// run again for them to match.
		for(int i = 0; i < m_weaponsCount; i++)
		{
			GameObject go = HM_WeaponCreater.instance.CreateWeapon(type, true);
			go.name = leader.name;
			go.transform.position = leader.transform.position + GetOffset(i);
			go.transform.rotation = leader.transform.rotation;
			m_objs.Add(go);
		}
	}

	public bool AnyObjs()
	{
		for(int i = 0; i < m_objs.Count; i++)
		{
			if(m_objs[i] != null) return true;
		}

		return false;
	}

	public void ActivateAllObj()
	{
		for(int i = 0; i < m_objs.Count; i++)
		{
			if(m_objs[i] != null)
				m_objs[i].SetActive(true);
		}

		if(HM_WeaponCreater.instance.currentWeapon != null)
			HM_WeaponCreater.instance.currentWeapon.SetActive(true);
	}

	void DestroyObjs()
	{
		for(int i = 0; i < m_objs.Count; i++)
		{
			if(m_objs[i] != null)
				HM_WeaponCreater.instance.DestoryWeapon(m_objs[i]);
		}
		m_objs.Clear();
	}

	Vector3 GetOffset(int index)
	{
		// Triangle example: with 3 copies the offsets are x = -1, 0, 1 at y = -1; with 2 copies, x
		// = -0.5 and 0.5.
		if(m_type == WeaponFormationType.TRIANGLE)
		{
			// the leader is the top of the triangle, the others stand in a row under it
			return new Vector3((index - (m_weaponsCount - 1) * 0.5f) * FORMATION_DISTANCE, -FORMATION_DISTANCE, 0);
		}

		// CIRCLE: evenly around the leader
		float angle = Mathf.PI * 0.5f + index * Mathf.PI * 2f / m_weaponsCount;
		// With 4 copies, index 0 lands straight above the leader, then left, below and right, each
		// 1 unit away.
		return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * FORMATION_DISTANCE;
	}
}
