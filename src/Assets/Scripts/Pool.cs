using System.Collections.Generic;
using UnityEngine;

// a pool of copies of one prefab, kept as children of this object: handed out active, taken back inactive
public class Pool : MonoBehaviour {

	public GameObject m_prefab;

	List<GameObject> m_freeObjects = new List<GameObject>();
	List<GameObject> m_usedObjects = new List<GameObject>();

	public GameObject GetObject()
	{
		GameObject go;

		if (m_freeObjects.Count > 0) {
			go = m_freeObjects[m_freeObjects.Count - 1];
			m_freeObjects.RemoveAt(m_freeObjects.Count - 1);
		} else {
			go = Instantiate(m_prefab, transform);
		}

		go.SetActive(true);
		m_usedObjects.Add(go);

		return go;
	}

	public void ReturnObject(GameObject go)
	{
		if (m_usedObjects.Remove(go)) {
			go.SetActive(false);
			m_freeObjects.Add(go);
		}
	}

	public void ResetAllPool()
	{
		for (int i = m_usedObjects.Count - 1; i >= 0; i--) {
			ReturnObject(m_usedObjects[i]);
		}
	}

	// decals in the room (not on the walls) are hidden until the pool is reset
	public void HideCenterDecals()
	{
		for (int i = 0; i < m_usedObjects.Count; i++) {
			if (Game.instance.IsInCenterArea(m_usedObjects[i].transform.position)) {
				m_usedObjects[i].SetActive(false);
			}
		}
	}

	public void HideAllDecals()
	{
		for (int i = 0; i < m_usedObjects.Count; i++) {
			m_usedObjects[i].SetActive(false);
		}
	}
}
