/*
 * Shows how many fatalities the save data holds for each weapon, and lets a weapon's icon be
 * highlighted during play. Start hides the object in game mode 3. In any other mode it fills in
 * each count label, then records the label weapon ids and the icons with their starting colours.
 * Icons are matched to weapons by child index, so the "icons" children must be in the same order
 * as the "counts" children. SelectIcon brightens one icon, and ResetIconsColor puts every icon
 * back to its recorded colour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FatalityCounter : MonoBehaviour
{
	private Transform m_counts;

	private List<FatalityCounterWeaponId> m_countsID = new List<FatalityCounterWeaponId>();

	private List<GameObject> m_icons = new List<GameObject>();

	private List<Color> m_defColors = new List<Color>();

	private Color m_selectColor = Color.white;

	private void Start()
	{
		if (GameMode.GetGameMode() != 3)
		{
			this.m_counts = base.transform.Find("counts");
			// This can run before m_countsID is filled because it reads each weapon id directly
			// from the label child.
			this.UpdateStats();
			this.InitCountsIDs();
			this.InitIcons();
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}

	private void InitIcons()
	{
		Transform transform = base.transform.Find("icons");
		for (int i = 0; i < transform.childCount; i++)
		{
			this.m_icons.Add(transform.GetChild(i).gameObject);
			this.m_defColors.Add(transform.GetChild(i).GetComponent<SpriteRenderer>().color);
		}
	}

	private void InitCountsIDs()
	{
		for (int i = 0; i < this.m_counts.childCount; i++)
		{
			this.m_countsID.Add(this.m_counts.GetChild(i).GetComponent<FatalityCounterWeaponId>());
		}
	}

	public void UpdateStats()
	{
		// m_counts stays null until Start runs outside mode 3, so a call before that, or in mode
		// 3, changes nothing.
		if (this.m_counts)
		{
			for (int i = 0; i < this.m_counts.childCount; i++)
			{
				int weaponId = this.m_counts.GetChild(i).GetComponent<FatalityCounterWeaponId>().m_weaponId;
				this.m_counts.GetChild(i).GetComponent<TextMesh>().text = string.Empty + GameSave.GetFatalityCounter(weaponId);
			}
		}
	}

	public void SelectIcon(int weapId)
	{
		if (Game.state != "play")
		{
			return;
		}
		GameObject iconByWeapID = this.GetIconByWeapID(weapId);
		if (iconByWeapID != null)
		{
			SpriteRenderer component = iconByWeapID.GetComponent<SpriteRenderer>();
			// If the icon is already opaque white, this step is skipped. Otherwise it becomes
			// white but keeps its starting alpha, for example white at alpha 0.5 when it started
			// at 0.5.
			if (component.color != this.m_selectColor)
			{
				Color white = Color.white;
				white.a = this.m_defColors[this.m_icons.IndexOf(iconByWeapID)].a;
				component.color = white;
			}
		}
	}

	public void ResetIconsColor()
	{
		for (int i = 0; i < this.m_icons.Count; i++)
		{
			this.m_icons[i].GetComponent<SpriteRenderer>().color = this.m_defColors[i];
		}
	}

	private GameObject GetIconByWeapID(int weapId)
	{
		for (int i = 0; i < this.m_countsID.Count; i++)
		{
			if (this.m_countsID[i].m_weaponId == weapId)
			{
				// The position of the id among the labels is used as the index into the icons
				// list.
				return this.m_icons[i];
			}
		}
		return null;
	}
}
