/*
 * A path is an ordered list of saw tiles with an id from a static counter starting at 1.
 * ToSerializable keeps only the tile ids in order, and the other methods pass a state to every
 * tile.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SawPathSerializable
{
	public int id = -1;
	public List<int> tilesIds = new List<int>();
}

public class SawPath
{
	static int NEXT_ID = 1;
	public int m_id;

	public List<SawTile> tiles = new List<SawTile>();

	public SawPath()
	{
		m_id = NEXT_ID;
		NEXT_ID++;
	}

	public SawPathSerializable ToSerializable()
	{
		SawPathSerializable serializable = new SawPathSerializable();
		serializable.id = m_id;

		foreach(SawTile tile in tiles)
		{
			serializable.tilesIds.Add(tile.id);
		}
		return serializable;
	}

	public void SetCanBePlaced(bool flag)
	{
		foreach(SawTile tile in tiles)
		{
			tile.SetCanBePlaced(flag);
		}
	}

	public void RestoreAlpha(bool flag)
	{
		foreach(SawTile tile in tiles)
		{
			tile.RestoreAlpha(flag);
		}
	}
}
