/*
 * One grid cell of a saw track. Its four direction flags choose one of fifteen prefabs, which is
 * instantiated as the visible child, and set the tile's connection count. UpdateTile compares the
 * flags with the copies saved by ResetDirections and tells SawTilesManager about each flag that
 * changed. The tile also tracks which paths pass through it, hides itself when the last path is
 * removed, and serializes its position, placed flag and path ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SawTileSerializable
{
	public int id;
	public bool placed;
	public float x;
	public float y;
	public List<int> pathsIds = new List<int>();
}

public class SawTile : MonoBehaviour 
{
	static public int NEXT_ID = 1;

	public GameObject m_tileR;
	public GameObject m_tileD;
	public GameObject m_tileL;
	public GameObject m_tileU;
	public GameObject m_tileUR;
	public GameObject m_tileRD;
	public GameObject m_tileDL;
	public GameObject m_tileLU;
	public GameObject m_tileUD;
	public GameObject m_tileLR;
	public GameObject m_tileUNT;
	public GameObject m_tileRNT;
	public GameObject m_tileDNT;
	public GameObject m_tileLNT;
	public GameObject m_tileALL4;
	public SawTile	m_left;
	public SawTile	m_right;
	public SawTile	m_up;
	public SawTile	m_down;
	public bool		_oldUp;
	public bool		_oldDown;
	public bool		_oldLeft;
	public bool		_oldRight;	
	public bool		_up;
	public bool		_down;
	public bool		_left;
	public bool		_right;
	public int		id;

	GameObject m_currentTile;
	GameObject m_dbgNodeId;
	TextMesh m_pathNodeId;
	bool m_placed;
	bool m_canBePlaced;
	List<SawPath> m_paths = new List<SawPath>();

	int m_connectionsCount;
	bool m_directionsReseted = false;

	/// <summary>
	/// Stores world position, placed flag, the tile's own id and the ids of its paths.
	/// </summary>
	public SawTileSerializable ToSerializable()
	{
		SawTileSerializable serializable = new SawTileSerializable();
		serializable.placed = m_placed;

		serializable.pathsIds = new List<int>();
		for( int i = 0; i < m_paths.Count; i++ )
		{
			serializable.pathsIds.Add(m_paths[i].m_id);
		}
		serializable.x = transform.position.x;
		serializable.y = transform.position.y;
		serializable.id = id;
		return serializable;
	}

	/// <summary>
	/// Takes a fresh id from the static counter and expects children named "dbg_nodeId" and
	/// "path_nodeId", the latter with a TextMesh.
	/// </summary>
	public void Init(bool canBePlaced)
	{
		id = NEXT_ID;
		NEXT_ID++;
		m_dbgNodeId = transform.Find("dbg_nodeId").gameObject;
		m_pathNodeId = transform.Find("path_nodeId").GetComponent<TextMesh>();
		m_pathNodeId.gameObject.SetActive(false);
		m_pathNodeId.GetComponent<MeshRenderer>().sortingLayerName = "UI";
		m_dbgNodeId.SetActive(false);
		m_canBePlaced = canBePlaced;
	}

	protected void FixedUpdate()
	{
	}

	void OnDestroy()
	{

	}

	public void UpdateTile()
	{
		bool up = _up;
		bool down = _down;
		bool left = _left;
		bool right = _right;

		// One branch matches each combination of flags. The three-way prefabs are named after the
		// missing side, so UNT is used when only up is false. With no flags set, the tile falls
		// through to the four-way prefab with a count of 0.
		if( up && right && down && left ) 
		{
			UpdateImg(m_tileALL4);
			m_connectionsCount = 4;
		}
		else if( !up && right && down && left ) 
		{
			UpdateImg(m_tileUNT);
			m_connectionsCount = 3;
		}
		else if( up && !right && down && left ) 
		{
			UpdateImg(m_tileRNT);
			m_connectionsCount = 3;
		}
		else if( up && right && !down && left ) 
		{
			UpdateImg(m_tileDNT);
			m_connectionsCount = 3;
		}
		else if( up && right && down && !left ) 
		{
			UpdateImg(m_tileLNT);
			m_connectionsCount = 3;
		}
		else if( up && right && !down && !left ) 
		{
			UpdateImg(m_tileUR);
			m_connectionsCount = 2;
		}
		else if( !up && right && down && !left ) 
		{
			UpdateImg(m_tileRD);
			m_connectionsCount = 2;
		}
		else if( !up && !right && down && left ) 
		{
			UpdateImg(m_tileDL);
			m_connectionsCount = 2;
		}
		else if( up && !right && !down && left ) 
		{
			UpdateImg(m_tileLU);
			m_connectionsCount = 2;
		}
		else if( up && !right && down && !left ) 
		{
			UpdateImg(m_tileUD);
			m_connectionsCount = 2;
		}
		else if( !up && right && !down && left ) 
		{
			UpdateImg(m_tileLR);
			m_connectionsCount = 2;
		}
		else if( up && !right && !down && !left ) 
		{
			UpdateImg(m_tileU);
			m_connectionsCount = 1;
		}
		else if( !up && right && !down && !left ) 
		{
			UpdateImg(m_tileR);
			m_connectionsCount = 1;
		}
		else if( !up && !right && down && !left ) 
		{
			UpdateImg(m_tileD);
			m_connectionsCount = 1;
		}
		else if( !up && !right && !down && left ) 
		{
			UpdateImg(m_tileL);
			m_connectionsCount = 1;
		}
		else
		{
			UpdateImg(m_tileALL4);
			m_connectionsCount = 0;
		}

		// Each changed flag notifies separately, so one update can make up to four calls.
		if(	( _up != _oldUp ) )
		{
			SawTilesManager.instance.WasAnyTileChanges();
		}

		if(	( _down != _oldDown ) )
		{
			SawTilesManager.instance.WasAnyTileChanges();
		}

		if(	( _left != _oldLeft ) )
		{
			SawTilesManager.instance.WasAnyTileChanges();
		}
		
		if(	( _right != _oldRight ) )
		{
			SawTilesManager.instance.WasAnyTileChanges();
		}
	}

	/// <summary>
	/// Replaces the previous image. The new one takes the can-be-placed tint and, if the tile is
	/// already placed, goes straight to full alpha.
	/// </summary>
	private void UpdateImg(GameObject prefab)
	{
		if( m_currentTile != null )
		{
			Destroy(m_currentTile);
		}
		m_currentTile = Instantiate(prefab);
		m_currentTile.transform.parent = transform;
		m_currentTile.transform.localScale = new Vector3(1, 1, 1);
		m_currentTile.transform.localPosition = new Vector3(0, 0, 0);
		m_currentTile.GetComponent<SawTileImg>().SetCanBePlaced(m_canBePlaced);
		if( m_placed )
		{
			m_currentTile.GetComponent<SawTileImg>().Init();
			m_currentTile.GetComponent<SawTileImg>().RestoreAlpha(true);
		}
	}

	public void ShowPathId(int id)
	{
	}

	public void HidePathId()
	{
	}

	public void Place()
	{
		m_placed = true;
		m_currentTile.GetComponent<SawTileImg>().RestoreAlpha(true);
	}

	public bool placed
	{
		set{ m_placed = value; }
		get{ return m_placed; }
	}

	public bool CanCreatePathNodeHere()
	{
		// A placed tile with two connections or fewer rejects a new node; unplaced tiles and
		// three- or four-way tiles accept one.
		if( m_connectionsCount <= 2 && m_placed ) 
		{
			return false; 	
		}
		return true;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		m_placed = false;
		m_paths.Clear();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		m_placed = false;
	}

	public Vector3 centerPos
	{
		// Looks up the child "center" on every call.
		get{ return transform.Find("center").position; }
	}

	public bool directionsReseted
	{
		set{ m_directionsReseted = value; }
	}

	public void ResetDirections()
	{
		// The guard keeps the first saved flags when this is called several times before
		// directionsReseted is cleared.
		if( !m_directionsReseted )
		{
			_oldUp = _up;
			_oldDown = _down;
			_oldLeft = _left;
			_oldRight = _right;
			_up = false;
			_down = false;
			_left = false;
			_right = false;
			m_directionsReseted = true;
		}
	}

	public void AddPath(SawPath path)
	{
		if( !m_paths.Contains(path) )
		{
			m_paths.Add(path);
		}
	}

	public void RemovePath(SawPath path)
	{
		m_paths.Remove(path);
	}

	public void RemovePathAndHideIfNoneLeft(SawPath path, bool returnMoney = true)
	{
		RemovePath(path);
		if( m_paths.Count == 0 )
		{
			// Refunds 10 dollars only after the last path leaves and only if the tile was placed
			// and returnMoney is set. Hide then clears the placed flag and the paths.
			if( m_placed && returnMoney )
			{
				PlayerMoney.IncDollars(10, false);
			}
			Hide();
		}
	}

	public bool HavePath(List<SawPath> _paths)
	{
		foreach( SawPath p in _paths )
		{
			if( m_paths.Contains(p) )
			{
				return true;
			}
		}
		return false;
	}

	public List<SawPath> paths
	{
		get{ return m_paths; }
	}

	public void SetCanBePlaced(bool flag)
	{
		m_canBePlaced = flag;
		if( m_currentTile != null )
		{
			m_currentTile.GetComponent<SawTileImg>().SetCanBePlaced(m_canBePlaced);
		}
	}

	public void ResetAlpha()
	{
		if( m_currentTile != null )
		{
			m_currentTile.GetComponent<SawTileImg>().ResetAlpha();
		}
	}

	public void RestoreAlpha(bool instant = false)
	{
		if( m_currentTile != null )
		{
			m_currentTile.GetComponent<SawTileImg>().RestoreAlpha(instant);
		}
	}
}
