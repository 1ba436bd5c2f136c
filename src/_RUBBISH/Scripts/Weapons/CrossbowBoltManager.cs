/*
 * Tracks every crossbow bolt in play and removes stuck bolts one at a time. AddBolt stores each
 * bolt with its starting angle at the same index. ResetAngle and UpdateAngle read and write that
 * angle. AddAsHit queues a bolt for timed deletion, and FixedUpdate takes the oldest entry after a
 * random delay. ClearBolts destroys all bolts and bolts stuck in the ragdoll.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossbowBoltManager : MonoBehaviour
{
    float m_currentTime = 0f;
    float m_maxTime = 1.0f;
    float m_minTime = 0.5f;
    float m_timeToDelete = 1f;
    /// <summary>
    /// Parallel to m_arrBolts: index i holds the angle for bolt i.
    /// </summary>
    List<Vector3> m_arrAngels = new List<Vector3>();
    List<GameObject> m_arrBolts = new List<GameObject>();
    /// <summary>
    /// First-in, first-out queue of bolts waiting to be destroyed.
    /// </summary>
    List<GameObject> m_arrHit = new List<GameObject>();
    List<GameObject> m_arrHitRagdoll = new List<GameObject>();
    private int inRagdollCount;

    void FixedUpdate()
    {
        UpdateDeleteBolt();
    }

    public void AddBolt(GameObject _new)
    {
        m_arrBolts.Add(_new);
        m_arrAngels.Add(_new.transform.localEulerAngles);
    }

    /// <summary>
    /// Bolts that hit the player are also counted in m_arrHitRagdoll, and Achievement11 receives
    /// that count.
    /// </summary>
    public void AddAsHit(GameObject _bolt, bool playerHit = false)
    {
        m_arrHit.Add(_bolt);

        if (playerHit)
        {
            m_arrHitRagdoll.Add(_bolt);
            Achievement11.Progress(m_arrHitRagdoll.Count);
        }
    }

    void RemoveBolt(GameObject _bolt)
    {
    }
    public void ClearBolts()
    {
        for (int i = 0; i < m_arrBolts.Count; i++)
        {
            Destroy(m_arrBolts[i]);
            m_arrBolts[i] = null;
        }
        for (int i = 0; i < m_arrHitRagdoll.Count; i++)
        {
            Destroy(m_arrHitRagdoll[i]);
            m_arrHitRagdoll[i] = null;
        }
        m_arrHitRagdoll.Clear();
        m_arrBolts.Clear();
        m_arrAngels.Clear();
    }

    /// <summary>
    /// The timer runs only while bolts are queued. The first deletion happens after more than 1
    /// second. Each later one waits a random time from 0.5 to 1 second. Each deletion removes only
    /// the oldest bolt and reports the new stuck count.
    /// </summary>
    void UpdateDeleteBolt()
    {
        inRagdollCount = 0;
        if (m_arrHit.Count > 0)
        {
            m_currentTime += Time.deltaTime;
            if (m_currentTime > m_timeToDelete)
            {

                m_timeToDelete = Random.Range(m_minTime, m_maxTime);
                m_currentTime = 0f;

                m_arrHitRagdoll.Remove(m_arrHit[0]);
                Destroy(m_arrHit[0]);
                m_arrHit.RemoveAt(0);
                Achievement11.Progress(m_arrHitRagdoll.Count);
            }

        }
    }

    /// <summary>
    /// The bolt must have gone through AddBolt first. Otherwise IndexOf returns -1 and the list
    /// index throws.
    /// </summary>
    public void ResetAngle(GameObject _bolt)
    {
        int indx = m_arrBolts.IndexOf(_bolt);
        _bolt.transform.localEulerAngles = m_arrAngels[indx];
    }

    public void UpdateAngle(GameObject _bolt, float _angle)
    {
        int indx = m_arrBolts.IndexOf(_bolt);
        m_arrAngels[indx] = new Vector3(0f, 0f, _angle);
    }

}
