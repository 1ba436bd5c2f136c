using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SawTilesManagerSerializable
{
	public List<SawPathSerializable> paths = new List<SawPathSerializable>();
	public List<SawTileSerializable> tiles = new List<SawTileSerializable>();
}

// The saw tiles: a path of tiles joins each placed path node (SawPathNodePlacer, weapon 51) to the one placed before
// it; the tiles of a path are bought when its node is placed (TILE_COST each, given back by SawTile when they go).
// A saw or a hook standing on a path tile moves along that path in a round (MovableByPath.SetPath).
public class SawTilesManager : MonoBehaviour
{
	/// <summary>
	/// A cell is TILE_SIZE world units wide. GetCell and AddNewPathTile convert between cells and
	/// positions.
	/// </summary>
	private const float TILE_SIZE = 0.5f;
	private const int TILE_COST = 10;

	private static SawTilesManager m_instance = null;

	[SerializeField]
	private GameObject m_tilePrefab;

	private List<SawPathNodePlacer> m_nodes = new List<SawPathNodePlacer>();
	private List<SawPath> m_paths = new List<SawPath>();
	private Dictionary<SawPath, SawPathNodePlacer[]> m_pathNodes = new Dictionary<SawPath, SawPathNodePlacer[]>();
	/// <summary>
	/// The key is a packed cell: x in the high 32 bits, y in the low 32 bits as unsigned. Cell
	/// (3,-1) is 0x00000003FFFFFFFF.
	/// </summary>
	private Dictionary<long, SawTile> m_tiles = new Dictionary<long, SawTile>();

	// from the node placed last to the node in the mouse
	private SawPath m_newPath;
	private bool m_tilesChanged;
	private int m_objectsCount;

	public static SawTilesManager instance
	{
		get
		{
			return m_instance;
		}
	}

	void Awake()
	{
		// The last instance to wake becomes the instance.
		m_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void LateUpdate()
	{
		if( Game.state != "build" || Game.instance == null || Game.instance.placementGrid == null )
		{
			return;
		}

		List<GameObject> objects = Game.instance.placementGrid.GetObjects();
		// Saws are re-assigned only when tiles changed or the placed object count changed.
		if( m_tilesChanged || objects.Count != m_objectsCount )
		{
			m_tilesChanged = false;
			m_objectsCount = objects.Count;
			SetSawsPaths(objects);
		}
	}

	public void WasAnyTileChanges()
	{
		m_tilesChanged = true;
	}

	public void AddPathNode(SawPathNodePlacer node)
	{
		if( !m_nodes.Contains(node) )
		{
			m_nodes.Add(node);
		}
	}

	public void RemovePathNode(SawPathNodePlacer node)
	{
		// Removing the newest node first clears its preview path.
		if( m_nodes.Count > 0 && m_nodes[m_nodes.Count - 1] == node )
		{
			ClearNewPath();
		}
		m_nodes.Remove(node);

		// A copy, because RemovePath edits m_paths. Every built path has its ends in m_pathNodes,
		// as BuildSegment adds both together.
		List<SawPath> paths = new List<SawPath>(m_paths);
		foreach( SawPath path in paths )
		{
			SawPathNodePlacer[] ends = m_pathNodes[path];
			if( ends[0] == node || ends[1] == node )
			{
				RemovePath(path);
			}
		}
	}

	// the node in the mouse moved: the tiles from the node before it to it
	public void ContinuePath(bool canBePlaced)
	{
		ClearNewPath();
		if( m_nodes.Count < 2 || !m_nodes[m_nodes.Count - 1].isInMouse )
		{
			return;
		}
		LayNewPath(canBePlaced);
	}

	/// <summary>
	/// Lays the preview as an L: the x run first, then the y run, turning at (toX, fromY). From
	/// (0,0) to (2,1) it gives (0,0),(1,0),(2,0),(2,1). Existing tiles are reused.
	/// </summary>
	void LayNewPath(bool canBePlaced)
	{
		SawPathNodePlacer from = m_nodes[m_nodes.Count - 2];
		SawPathNodePlacer to = m_nodes[m_nodes.Count - 1];
		long toCell = GetCell(to.GetCenterPos());

		m_newPath = new SawPath();
		int fromX = CellX(GetCell(from.GetCenterPos()));
		int fromY = CellY(GetCell(from.GetCenterPos()));
		int toX = CellX(toCell);
		int toY = CellY(toCell);
		int x = fromX;
		int y = fromY;
		AddNewPathTile(x, y, canBePlaced);
		while( x != toX )
		{
			x += toX > x ? 1 : -1;
			AddNewPathTile(x, y, canBePlaced);
		}
		while( y != toY )
		{
			y += toY > y ? 1 : -1;
			AddNewPathTile(x, y, canBePlaced);
		}

		// Earlier nodes standing on the target cell gain the moving node's id, and all others drop
		// it.
		for( int i = 0; i < m_nodes.Count - 1; i++ )
		{
			if( GetCell(m_nodes[i].GetCenterPos()) == toCell )
			{
				m_nodes[i].AddId(to.id);
			}
			else
			{
				m_nodes[i].RemoveId(to.id);
			}
		}

		UpdateTiles();
	}

	// the node in the mouse stands on another node
	public bool CheckNodeOnDuplicate()
	{
		if( m_nodes.Count < 2 )
		{
			return false;
		}

		long cell = GetCell(m_nodes[m_nodes.Count - 1].GetCenterPos());
		for( int i = 0; i < m_nodes.Count - 1; i++ )
		{
			if( GetCell(m_nodes[i].GetCenterPos()) == cell )
			{
				return true;
			}
		}
		return false;
	}

	public void RemoveIdFromAllNodes(int id)
	{
		for( int i = 0; i < m_nodes.Count; i++ )
		{
			m_nodes[i].RemoveId(id);
		}
	}

	// the node was placed (or loaded back): its path is built and, if pay, its new tiles are bought; false, and
	// nothing built, when the player can't pay them (a loaded game has them paid)
	public bool BuildSegment(SawPathNodePlacer node, bool pay = true)
	{
		// Only the newest node builds a segment. For any other node there is nothing to do, which
		// counts as success.
		if( m_nodes.Count < 2 || m_nodes[m_nodes.Count - 1] != node )
		{
			return true;
		}
		// No preview was laid, for example for a loaded node, so it is laid now as placeable.
		if( m_newPath == null )
		{
			LayNewPath(true);
		}

		// Only tiles not yet bought are charged. Five tiles with two already bought cost 30.
		// Sandbox or pay = false costs 0.
		int cost = ( pay && !GameMode.GetInSandbox() ) ? TILE_COST * m_newPath.tiles.FindAll(tile => !tile.placed).Count : 0;
		if( !PlayerMoney.CanBuy(cost) )
		{
			UISounds.NoMoney();
			return false;
		}
		// Tiles are bought only after the money check, so a refusal leaves the preview as it was.
		foreach( SawTile tile in m_newPath.tiles )
		{
			if( !tile.placed )
			{
				tile.Place();
			}
		}
		PlayerMoney.IncDollars(-cost);

		m_paths.Add(m_newPath);
		// Both ends are kept so RemovePathNode can find the path from either node.
		m_pathNodes[m_newPath] = new SawPathNodePlacer[] { m_nodes[m_nodes.Count - 2], node };
		m_newPath = null;
		m_tilesChanged = true;
		return true;
	}

	void RemovePath(SawPath path)
	{
		m_paths.Remove(path);
		m_pathNodes.Remove(path);
		foreach( SawTile tile in path.tiles )
		{
			tile.RemovePathAndHideIfNoneLeft(path);
		}
		m_tilesChanged = true;
		UpdateTiles();
	}

	void ClearNewPath()
	{
		if( m_newPath == null )
		{
			return;
		}

		// Preview tiles lose the preview path. Only unbought tiles with no path left are hidden.
		foreach( SawTile tile in m_newPath.tiles )
		{
			tile.RemovePath(m_newPath);
			if( tile.paths.Count == 0 && !tile.placed )
			{
				tile.Hide();
			}
		}
		// Cleared before UpdateTiles so the preview is no longer joined.
		m_newPath = null;
		UpdateTiles();
	}

	void AddNewPathTile(int x, int y, bool canBePlaced)
	{
		// Same packing as GetCell.
		long cell = ((long)x << 32) | (uint)y;
		SawTile tile;
		if( !m_tiles.TryGetValue(cell, out tile) )
		{
			GameObject obj = Instantiate(m_tilePrefab, new Vector3(x * TILE_SIZE, y * TILE_SIZE, 0), Quaternion.identity, transform);
			tile = obj.GetComponent<SawTile>();
			tile.Init(canBePlaced);
			m_tiles[cell] = tile;
		}
		if( !tile.gameObject.activeSelf )
		{
			tile.Show();
		}
		tile.SetCanBePlaced(canBePlaced);
		tile.AddPath(m_newPath);
		m_newPath.tiles.Add(tile);
	}

	// each tile is joined to the tiles next to it on its paths
	void UpdateTiles()
	{
		// All joins are cleared, then rebuilt from every built path plus the preview. The reset
		// saves the old joins for UpdateTile's change check.
		foreach( SawTile tile in m_tiles.Values )
		{
			tile.directionsReseted = false;
			tile.ResetDirections();
		}

		List<SawPath> paths = new List<SawPath>(m_paths);
		if( m_newPath != null )
		{
			paths.Add(m_newPath);
		}
		foreach( SawPath path in paths )
		{
			for( int i = 1; i < path.tiles.Count; i++ )
			{
				Join(path.tiles[i - 1], path.tiles[i]);
			}
		}

		foreach( SawTile tile in m_tiles.Values )
		{
			if( tile.gameObject.activeSelf )
			{
				tile.UpdateTile();
			}
		}
	}

	/// <summary>
	/// Joins only tiles one cell apart on one axis. Equal or non-adjacent cells leave both tiles
	/// unchanged.
	/// </summary>
	void Join(SawTile a, SawTile b)
	{
		long cellA = GetCell(a.transform.position);
		long cellB = GetCell(b.transform.position);
		int dx = CellX(cellB) - CellX(cellA);
		int dy = CellY(cellB) - CellY(cellA);
		if( dx == 1 )
		{
			a._right = true; a.m_right = b;
			b._left = true; b.m_left = a;
		}
		else if( dx == -1 )
		{
			a._left = true; a.m_left = b;
			b._right = true; b.m_right = a;
		}
		else if( dy == 1 )
		{
			a._up = true; a.m_up = b;
			b._down = true; b.m_down = a;
		}
		else if( dy == -1 )
		{
			a._down = true; a.m_down = b;
			b._up = true; b.m_up = a;
		}
	}

	// a saw or hook on a tile of a path moves along it from that tile
	void SetSawsPaths(List<GameObject> objects)
	{
		for( int i = 0; i < objects.Count; i++ )
		{
			MovableByPath movable = objects[i].GetComponent<MovableByPath>();
			if( movable == null )
			{
				continue;
			}

			long cell = GetCell(movable.GetCenterPos());
			SawPath onPath = null;
			int pos = 0;
			// The first built path holding the movable's cell wins, at the first matching index.
			// The preview is not searched.
			foreach( SawPath path in m_paths )
			{
				for( int j = 0; j < path.tiles.Count && onPath == null; j++ )
				{
					if( GetCell(path.tiles[j].transform.position) == cell )
					{
						onPath = path;
						pos = j;
					}
				}
			}

			// A movable that left every path gets SetPath(null), which empties its path. One that
			// was never on a path is left alone.
			if( onPath != null || movable.path != null )
			{
				movable.SetPath(onPath, pos);
			}
		}
	}

	static long GetCell(Vector3 pos)
	{
		// Rounds to the nearest cell. (0.74, -0.26) gives x 1 and y -1.
		int x = Mathf.RoundToInt(pos.x / TILE_SIZE);
		int y = Mathf.RoundToInt(pos.y / TILE_SIZE);
		return ((long)x << 32) | (uint)y;
	}

	static int CellX(long cell)
	{
		return (int)(cell >> 32);
	}

	static int CellY(long cell)
	{
		// The low 32 bits are read back as signed, recovering a negative y.
		return (int)(cell & 0xFFFFFFFF);
	}
}
