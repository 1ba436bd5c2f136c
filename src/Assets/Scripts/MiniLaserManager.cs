/*
 * Pairs mini lasers in the order they are added, using a static list where an odd count means the
 * last laser is still waiting for a partner.
 */
using System.Collections.Generic;
using UnityEngine;

public class MiniLaserManager : MonoBehaviour {
	static List<GameObject> m_arrLasers = new List<GameObject>();

	void Start () {

	}

	void Update () {
		
	}

	public static void AddLaser(GameObject _laser) {
		// The new laser links both ways with the waiting one and becomes the main half.
		if (m_arrLasers.Count % 2 != 0) {
			m_arrLasers[m_arrLasers.Count - 1].GetComponent<MiniLaser>().connectedLaser = _laser;
			_laser.GetComponent<MiniLaser>().connectedLaser = m_arrLasers[m_arrLasers.Count - 1];
			_laser.GetComponent<MiniLaser>().SetAsMain();
		}
		m_arrLasers.Add(_laser);
	}

	public static void RemoveLaser(GameObject _laser) {
		m_arrLasers.Remove(_laser);
	}

	public static bool needLaser() {
		if (m_arrLasers.Count % 2 == 0) { // цикл нужен только когда 1, 3 и 5
			return false;
		}
		return true;
	}
}
