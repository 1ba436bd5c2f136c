/*
 * Builds box colliders covering a saw path, one per straight run of tiles, by cloning a hidden
 * child named "box". Rebuild destroys the earlier boxes and copies the tile list. It then scans
 * the tiles and closes a run whenever the direction between consecutive centers changes.
 * CreateCollider sizes each clone to the run's length plus a fixed thickness.
 */
using UnityEngine;
using System.Collections.Generic;

public class SawPathCollider : MonoBehaviour 
{
	GameObject m_box;
	public List<SawTile>	m_tiles;
	List<BoxCollider2D> m_boxes = new List<BoxCollider2D>();

	bool	m_needSegment;

	SawPath m_path;

	public void Rebuild(SawPath path, List<SawTile> tiles)
	{
		ResetPath();

		m_path = path;

		m_box = transform.Find("box").gameObject;
		m_box.SetActive(false);

		m_tiles.Clear();
		foreach(SawTile tile in tiles)
		{
			m_tiles.Add(tile);
		}

		Vector3 startPos = new Vector3();
		Vector3 currPos = new Vector3();
		Vector3 direction = new Vector3();
		bool isStarted = false;
		bool isDirectionInited = false;
		for( int i = 0; i < tiles.Count; i++ )
		{
			SawTile tile = tiles[i];
			if( !isStarted )
			{
				startPos = tile.centerPos;
				isStarted = true;
			}
			else
			{
				if( !isDirectionInited )
				{
					isDirectionInited = true;
					direction = tile.centerPos - startPos;
					direction.Normalize();
				}
				SawTile prevTile = tiles[i-1];

				Vector3 dir = tile.centerPos - prevTile.centerPos;
				dir.Normalize();
				float dot = Vector3.Dot(direction, dir);

				bool isLastTile = i == tiles.Count-1;

				// A dot below 1 means the direction turned. On a turn before the end, the run
				// stops at the previous tile and a new one starts there. At the last tile, a turn
				// closes the previous run and leaves the final segment to the call after the loop,
				// while a straight last tile extends the run to it.
				if( dot < 1 || isLastTile )
				{
					if( !isLastTile )
					{
						CreateCollider(startPos, prevTile.centerPos);
					}
					else if( dot < 1 && isLastTile )
					{
						CreateCollider(startPos, prevTile.centerPos);
						m_needSegment = true;
						currPos = tile.centerPos;
					}
					else if( dot == 1 && isLastTile )
					{
						CreateCollider(startPos, tile.centerPos);
					}
					
					startPos = prevTile.centerPos;
					direction = tile.centerPos - prevTile.centerPos;
					direction.Normalize();
				}
			}
		}

		if( m_needSegment )
		{
			CreateCollider(startPos, currPos);
		}
	}

	void CreateCollider(Vector3 startPos, Vector3 endPos)
	{
		m_needSegment = false;
		Vector3 newScale = endPos - startPos;
		// Places the clone at the midpoint between the two centers.
		Vector3 newPos = newScale.normalized * newScale.magnitude / 2 + startPos;
		GameObject obj = GameObject.Instantiate(m_box, newPos, new Quaternion(), transform);
		
		newScale.x = Mathf.Abs(newScale.x);
		newScale.y = Mathf.Abs(newScale.y);
		// A run counts as horizontal when its x extent is over 0.5. It then gets 0.77 of thickness
		// in y and 0.77 added to its length. A run from (0,0) to (3,0) gives scale (3.77, 0.77, 1)
		// centered at (1.5, 0).
		if( newScale.x > 0.5f )
		{
			newScale.y = 0.77000004f;
			newScale.x += 0.77000004f;
		}
		else
		{
			newScale.x = 0.77000004f;
			newScale.y += 0.77000004f;
		}
		newScale.z = 1;
		obj.transform.localScale = newScale;
		obj.SetActive(true);
		
		m_boxes.Add(obj.GetComponent<BoxCollider2D>());
	}

	void ResetPath()
	{
		for( int i = 0; i < m_boxes.Count; i++ )
		{
			GameObject.Destroy(m_boxes[i].gameObject);
		}
		m_boxes.Clear();
	}

	void Update()
	{
	}

	public List<BoxCollider2D> boxes
	{
		get{ return m_boxes; }
	}

	public List<SawTile> tiles
	{
		get{ return m_tiles; }
	}

	public SawPath path
	{
		get{ return m_path; }
	}
}
