/*
 * Tracks the rockets in flight so they can be redirected to a teleport or destroyed together. The
 * static instance is assigned in Start, so it reads null until then. RocketBullet.Boom removes
 * each rocket from the list as it explodes.
 */
using System.Collections.Generic;
using UnityEngine;

public class RocketBulletManager : MonoBehaviour {

    List<GameObject> m_arrBullets = new List<GameObject>();
    static RocketBulletManager _instance = null;

    // Use this for initialization
	void Start () 
    {
        _instance = this;
	}

    public static RocketBulletManager instance
    {
        get
        {
            return _instance;
        }
    }

    public void AddBullet(GameObject _bullet)
    {
        m_arrBullets.Add(_bullet);
    }

    public void RemoveBullet(GameObject _bullet)
    {
        m_arrBullets.Remove(_bullet);
    }

    /// <summary>
    /// Only rockets within 5 units of the teleport's pointForRocket child are redirected; a rocket
    /// 6 units away keeps its course.
    /// </summary>
    public void ChangeTarget(GameObject _target)
    {
        GameObject newTarget = _target.transform.Find("pointForRocket").gameObject;
        GameObject target;
        for (int i = 0; i < m_arrBullets.Count; ++i )
        {
            target = m_arrBullets[i];
            if (Vector3.Distance(newTarget.transform.position, target.transform.position) < 5.0f)
            {
                target.GetComponent<RocketBullet>().SetTarget(newTarget);
                target.GetComponent<RocketBullet>().isMoveToTeleport = true;
            }
        }
    }

    public void Clear()
    {
        for (int i = 0; i < m_arrBullets.Count; ++i)
        {
            Destroy(m_arrBullets[i]);
        }
        m_arrBullets.Clear();
    }
}
