/*
 * Moves a weapon's rigidbody along a list of saw tiles during play, and lifts the sorting order of
 * its sprites while it sits on a path. SetPath stores the tile list and the start index.
 * ResetForPlayMode rewinds to that index and sets the first velocity. FixedUpdate then calls
 * UpdateGraphSpeed on each physics step while the game state is "play"; that method snaps the body
 * onto the next tile once it has gone past the segment length, then picks a new heading. Place
 * either schedules the sorting change for the next physics step or puts the saved orders back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SawSpriteLayerInfo
{
	public SpriteRenderer sprite;
	public int orderInLayer;
}

public class MovableByPath : BaseWeapon
{
	/// <summary>
	/// Static counter shared by every instance. Each Start takes the next value, so each saw gets
	/// its own sorting band OFFSET wide.
	/// </summary>
	public static int NEXT_SAW_ID = 0;
	const int OFFSET = 45;
	static int START_SAW_ORDER = 200;
	public float m_graphSpeed = 1;

	protected int m_sawId;
	protected Rigidbody2D	m_rigidbody;
	protected CircleProgressor	m_progressor;

	protected Rigidbody2D	m_art;
	protected List<SawTile>	m_path;
	protected SawPath m_sawPath;
	protected int m_startPathPos;
	protected int m_currentPathPos;
	protected bool m_movingByGraph = false;
	protected bool m_inRevers = false;
	Vector3 m_oldPos = new Vector3();
	protected Vector3 m_initPos;
	protected bool m_updateAch149 = false;
	
	protected override void Start ()
	{
		base.Start();
		m_sawId = NEXT_SAW_ID;
		NEXT_SAW_ID++;
	}

	/// <summary>
	/// Walks forward up to the last index, then turns back. The exception is when the last tile is
	/// the same object as the first: then the modulo wraps to 0 and the path loops. With tiles
	/// A,B,C,D the indices go 0,1,2,3,2,1,0,1; with A,B,C,A they go 0,1,2,3,0.
	/// </summary>
	protected int GetNextPathPos()
	{
		int nextPathPos = m_currentPathPos;
		if( m_currentPathPos == m_path.Count-1 && m_path[m_currentPathPos] != m_path[0])
		{
			m_inRevers = true;
		}
		if( m_currentPathPos == 0 )
		{
			m_inRevers = false;
		}

		if( m_inRevers )
		{
			nextPathPos--;
			if( nextPathPos < 0 )
			{
				nextPathPos = m_path.Count-1;
			}
		}
		else
		{
			nextPathPos = (m_currentPathPos+1) % m_path.Count;
		}
		return nextPathPos;
	}

	/// <summary>
	/// With updateSpeed true, the velocity is set to m_graphSpeed along the current segment; with
	/// false, the method only checks progress. Arrival is detected when the body is farther from
	/// the current tile's center than the segment is long. The body is then snapped to the next
	/// center and, while moving by graph, given the next segment's velocity through recursion.
	/// </summary>
	protected void UpdateGraphSpeed(bool updateSpeed)
	{
		Rigidbody2D rigidbody = m_rigidbody;

		if( m_path != null && m_path.Count > 1 )
		{
			int nextPathPos = GetNextPathPos();

			SawTile currentNode = m_path[m_currentPathPos];
			SawTile nextNode = m_path[nextPathPos];

			// Consecutive tiles with the same center would give a zero direction, so the index
			// advances and the method recurses to find a real segment.
			if( currentNode.centerPos == nextNode.centerPos )
			{
				m_currentPathPos = nextPathPos;
				UpdateGraphSpeed(true);
				return;
			}

			Vector3 targetPos = nextNode.centerPos;

			if( !m_movingByGraph )
			{
				// When not moving by graph, velocity loses 8% on each call.
				rigidbody.velocity *= 0.92f; 
			}

			if( updateSpeed )
			{
				Vector3 dir = nextNode.centerPos - currentNode.centerPos;
				Vector3 oldSpeed = dir.normalized * m_graphSpeed;
				rigidbody.velocity = oldSpeed;
			}

			float distance = Vector3.Distance(currentNode.centerPos, nextNode.centerPos);
			float targetDist = Vector3.Distance(currentNode.centerPos, rigidbody.transform.position);
			if( targetDist > distance )
			{
				rigidbody.transform.position = nextNode.centerPos;
				m_currentPathPos = nextPathPos;
				if( m_movingByGraph )
				{
					UpdateGraphSpeed(true);
				}
			}

			// The achievement is fed the distance moved since the previous call's position.
			if( m_updateAch149 )
			{
				float delta = Vector3.Distance(rigidbody.position, m_oldPos);
				Achievement149.Progress(delta);
				m_oldPos = rigidbody.position;
			}
		}
	}

	protected override void ResetForPlayMode()
	{
		m_oldPos = m_rigidbody.position;

		// m_movingByGraph stays false during the UpdateGraphSpeed call, so reaching a tile there
		// does not recurse. Movement is switched on afterwards, and only when there are at least
		// two tiles.
		m_movingByGraph = false;
		m_inRevers = false;

		if( m_path != null )
		{
			m_currentPathPos = m_startPathPos;
			UpdateGraphSpeed(true);
			m_movingByGraph = m_path.Count > 1;
		}
	}

	public void SetPath(SawPath path, int nextPos)
	{
		m_sawPath = path;
		if( m_sawPath != null )
		{
			m_path = m_sawPath.tiles;
		}
		else
		{
			m_path = new List<SawTile>();
		}
		m_startPathPos = nextPos;

		// Only the listed weapon types set up a progressor here; any other type skips it.
		int type = GetComponent<GridElement>().GetWeaponType();
		if( type == 10 || type == 56 ) 
		{
			GetComponent<Saw>().SetProgressor();
		}
		else if( type == 61 ) 
		{
			GetComponent<Hook>().SetProgressor();
		}
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		if( Game.state == "play" )
		{
			UpdateGraphSpeed(false);
		}

		// -1 means idle. OnPathSpritesLayers sets 1, so the layer change runs on the next
		// FixedUpdate, when the count reaches 0.
		if( m_changeLayersDelay > 0 )
		{
			m_changeLayersDelay--;
			if( m_changeLayersDelay == 0 )
			{
				OnPathSpritesLayersNow();
			}
		}
	}

	public SawPath path
	{
		get{ return m_sawPath; }
	}

	// for showing path
	List<SawSpriteLayerInfo> m_spritesInfo = new List<SawSpriteLayerInfo>();
	int m_changeLayersDelay = -1;
	public void OnPathSpritesLayers()
	{
		m_changeLayersDelay = 1;
	}

	void OnPathSpritesLayersNow()
	{
		m_spritesInfo.Clear();
		ChangeOnPathSpritesLayers(transform);

		// The progressor sits one band above the sprites: for saw id 0 it gets order 245, while
		// the sprites are shifted by 200.
		m_progressor.SetLayer(m_progressorLayer, START_SAW_ORDER + (m_sawId+1) * OFFSET);
	}

	/// <summary>
	/// Depth-first over descendants, not tr itself. Each original order is recorded so
	/// RestoreFromOnPathOrder can undo the shift.
	/// </summary>
	void ChangeOnPathSpritesLayers(Transform tr)
	{
		for( int i = 0; i < tr.childCount; i++ )
		{
			Transform ch = tr.GetChild(i);
			ChangeOnPathSpritesLayers(ch);
			SpriteRenderer sprite = ch.GetComponent<SpriteRenderer>();
			if( sprite != null )
			{
				SawSpriteLayerInfo info = new SawSpriteLayerInfo();
				info.sprite = sprite;
				info.orderInLayer = sprite.sortingOrder;
				m_spritesInfo.Add(info);

				sprite.sortingOrder += START_SAW_ORDER + m_sawId * OFFSET;
			}
		}
	}

	public void RestoreFromOnPathOrder()
	{
		// Also cancels a pending layer change.
		m_changeLayersDelay = -1;
		for( int i = 0; i < m_spritesInfo.Count; i++ )
		{
			m_spritesInfo[i].sprite.sortingOrder = m_spritesInfo[i].orderInLayer;
		}

		m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
	}

	public override void Place()
	{
		if( m_path != null && m_path.Count > 1 )
		{
			Achievement148.Complete();
			OnPathSpritesLayers();
		}
		else
		{
			RestoreFromOnPathOrder();
		}
	}
}
