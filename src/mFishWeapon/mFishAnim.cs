/*
 * Passes the fish animation's StopFly and ready events to the mFishCollider on its parent.
 */
using UnityEngine;

public class mFishAnim : MonoBehaviour
{

    mFishCollider m_fish;
    void Start()
    {
        m_fish = transform.parent.GetComponent<mFishCollider>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StopFly()
    {
        m_fish.StopFly();
    }

    public void FishReady()
    {
        m_fish.Ready();
    }
}
