/*
 * Keeps the BoxCollider2D walls on this object in static fields so that static methods can change
 * them from anywhere. Start records the colliders and adds an empty fakeWall child. In desert mode
 * it also disables walls centred above y = -5, widens the lower ones to 1000 and adds a floor
 * trigger of the same width. Divide opens a gap in a wall by replacing it with two added
 * colliders, and Reset removes every added collider and re-enables the originals. DestroyFloor,
 * ShowFloor, HideCeiling and MoveWalls need Start to have run, because m_walls is null before it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WallManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		m_walls = gameObject.GetComponents<BoxCollider2D>();
		m_fakeWall = new GameObject();
		m_fakeWall.transform.parent = transform;
		m_fakeWall.name = "fakeWall";
		if (GameMode.GetGameMode() == GameMode.M_DESERT) {
			float sizeY = 0f;
			Vector2 floorOfsset = new Vector2();
			for (int i = 0; i < m_walls.Length; i++) {
				if (m_walls[i].bounds.center.y > -5f) {
					m_walls[i].enabled = false;
				} else {
					m_walls[i].size = new Vector2(1000, m_walls[i].bounds.size.y);
					// If there are several floor colliders, the trigger takes the height and
					// offset of the last one.
					sizeY = m_walls[i].bounds.size.y;
					floorOfsset = m_walls[i].offset;
				}
			}
			m_floorTrigger = new GameObject();
			m_floorTrigger.transform.SetParent(transform);
			m_floorTrigger.AddComponent<ContactWithRagdoll>();
			BoxCollider2D collider = m_floorTrigger.AddComponent<BoxCollider2D>();
			collider.isTrigger = true;
			// The trigger is 0.2 taller than the floor and centred on the same offset.
			collider.size = new Vector2(1000, sizeY + 0.2f);
			collider.offset = floorOfsset;
		}
	}

	public void SetFloorPosition(Vector3 _pos) {
		transform.position = _pos;
	}

	public static GameObject fakeWall {
		get { 
			return m_fakeWall;
		}
	}

	/// <summary>
	/// Disables _wall and adds two colliders covering the wall on either side of an opening. _pos
	/// and _sizeX are compared directly with the collider's offset and size. An unknown direction
	/// leaves both new colliders at zero size.
	/// </summary>
	public void Divide(int _direction, Vector3 _pos, float _sizeX, BoxCollider2D _wall) {
		_wall.enabled = false;
		var part1Coll = gameObject.AddComponent<BoxCollider2D>();
		var part2Coll = gameObject.AddComponent<BoxCollider2D>();
		// Tracking the new colliders lets Reset, DestroyFloor, ShowFloor, HideCeiling and
		// MoveWalls reach them.
		m_addWalls.Add(part1Coll);
		m_addWalls.Add(part2Coll);
		Vector2 size1 = new Vector2();
		Vector2 size2 = new Vector2();
		Vector2 offset1 = new Vector2();
		Vector2 offset2 = new Vector2();
		switch (_direction) {
			case GridElement.PLACEMENT_FLOOR:
				// Example: offset 0, width 10, _pos.x 1 and _sizeX 2 give part 1 from -5 to 1.37
				// and part 2 from 2.85 to 5.
				size1 = new Vector2(_pos.x - (_wall.offset.x - _wall.size.x / 2) + 0.37f, _wall.size.y);
				offset1 = new Vector2(_wall.offset.x - _wall.size.x / 2 + size1.x / 2, _wall.offset.y);
				size2 = new Vector2(_wall.offset.x + _wall.size.x / 2 - _pos.x - _sizeX + 0.15f, _wall.size.y);
				offset2 = new Vector2(_wall.offset.x + _wall.size.x / 2 - size2.x / 2, _wall.offset.y);
				break;
			case GridElement.PLACEMENT_CEILING:
				// For the same wall the opening lies left of _pos.x instead: part 1 runs from -5
				// to -0.85 and part 2 from 0.85 to 5.
				size1 = new Vector2(_pos.x - (_wall.offset.x - _wall.size.x / 2) - _sizeX + 0.15f, _wall.size.y);
				offset1 = new Vector2(_wall.offset.x - _wall.size.x / 2 + size1.x / 2, _wall.offset.y);
				size2 = new Vector2(_wall.offset.x + _wall.size.x / 2 - _pos.x + 0.15f, _wall.size.y);
				offset2 = new Vector2(_wall.offset.x + _wall.size.x / 2 - size2.x / 2, _wall.offset.y);
				break;
			case GridElement.PLACEMENT_L_WALL:
				// Part 1 runs from _pos.y up to the top, and part 2 from the bottom up to _sizeX
				// below _pos.y. Offset 0, height 10, _pos.y 2 and _sizeX 3 give 2 to 5 and -5 to
				// -1.
				size1 = new Vector2(_wall.size.x, (_wall.offset.y + _wall.size.y / 2 - _pos.y));
				offset1 = new Vector2(_wall.offset.x, _wall.offset.y + _wall.size.y / 2 - size1.y / 2);
				size2 = new Vector2(_wall.size.x, _wall.size.y - size1.y - _sizeX);
				offset2 = new Vector2(_wall.offset.x, _wall.offset.y - _wall.size.y / 2 + size2.y / 2);
				break;
			case GridElement.PLACEMENT_R_WALL:
				// Right walls are split exactly like left walls.
				size1 = new Vector2(_wall.size.x, (_wall.offset.y + _wall.size.y / 2 - _pos.y));
				offset1 = new Vector2(_wall.offset.x, _wall.offset.y + _wall.size.y / 2 - size1.y / 2);
				size2 = new Vector2(_wall.size.x, _wall.size.y - size1.y - _sizeX);
				offset2 = new Vector2(_wall.offset.x, _wall.offset.y - _wall.size.y / 2 + size2.y / 2);
				break;
		}
		part1Coll.size = size1;
		part2Coll.size = size2;
		part1Coll.offset = offset1;
		part2Coll.offset = offset2;
	}

	public static void Reset() {
		for (int i = 0; i < m_addWalls.Count; i++) {
			Destroy(m_addWalls[i]);
		}
		m_addWalls.Clear();
		// Before any Start has run, only the added list is cleared.
		if (m_walls == null) {
			return;
		}
		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i] != null) {
				m_walls[i].enabled = true;
			}
		}
	}

	public static void DestroyFloor() {
		for (int i = 0; i < m_walls.Length; i++) {
			// This test uses the world bounds centre, while ShowFloor and HideCeiling test the
			// local offset.
			if (m_walls[i].bounds.center.y < -5f) {
				m_walls[i].enabled = false;	
			}
		}
		for (int i = 0; i < m_addWalls.Count; i++) {
			if (m_addWalls[i].bounds.center.y < -5f) {
				m_addWalls[i].enabled = false;	
			}
		}
	}

	public static void ShowFloor() {
		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i].offset.y < -5f) {
				m_walls[i].enabled = true;	
			}
		}
		for (int i = 0; i < m_addWalls.Count; i++) {
			if (m_addWalls[i].offset.y < -5f) {
				m_addWalls[i].enabled = true;	
			}
		}
	}

	public static void HideCeiling() {
		for (int i = 0; i < m_walls.Length; i++) {
			if (m_walls[i].offset.y > 5f) {
				m_walls[i].enabled = false;	
			}
		}
		for (int i = 0; i < m_addWalls.Count; i++) {
			if (m_addWalls[i].offset.y > 5f) {
				m_addWalls[i].enabled = false;	
			}
		}
	}

	public static void MoveWalls(Vector2 offset) {
		for (int i = 0; i < m_walls.Length; i++) {
			var wall = m_walls[i];
			wall.offset += offset;
		}
		for (int i = 0; i < m_addWalls.Count; i++) {
			var wall = m_addWalls[i];
			wall.offset += offset;
		}
	}

	/// <summary>
	/// These fields are static, so every WallManager shares them and the latest Start overwrites
	/// m_walls and m_fakeWall.
	/// </summary>
	static BoxCollider2D[] m_walls = null;
	static List<BoxCollider2D> m_addWalls = new List<BoxCollider2D>();
	static GameObject m_fakeWall = null;
	GameObject m_floorTrigger;
	
}
