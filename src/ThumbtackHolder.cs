/*
 * A weapon that, once play mode starts, drops thumbtacks into itself one by one until
 * m_countThumbtack exist, and removes them all on returning to building mode. Update drives a
 * timer whose delay is re-rolled after each spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThumbtackHolder:BaseWeapon
{
    [SerializeField]
    private int m_countThumbtack = 5;

    [SerializeField, Space(10f)]
    private GameObject m_prefThumbtack;

    private bool m_needCreateThumbtacks;
    private float m_currentTimeToCreate;
    private float m_createDaley = 0.2f;
    private List<GameObject> m_arrThumbtack = new List<GameObject>();

    protected override void Start()
    {
        base.Start();

        m_weaponObj = transform.Find("cage").gameObject;
    }

    protected override void Update()
    {
        base.Update();

        UpdateCreateThumbtack();
    }

    public override void PlayMode()
    {
        base.PlayMode();

        m_needCreateThumbtacks = true;
    }

    public override void BuildingMode()
    {
        base.BuildingMode();

        for(int i = 0; i < m_arrThumbtack.Count; i++)
        {
            Destroy(m_arrThumbtack[i]);
            m_arrThumbtack[i] = null;
        }

        m_arrThumbtack.Clear();

        m_needCreateThumbtacks = false;
        m_currentTimeToCreate = 0;
    }

    private void UpdateCreateThumbtack()
    {
        if(m_needCreateThumbtacks)
        {
            m_currentTimeToCreate += Time.deltaTime;

            // The empty-list check spawns the first thumbtack on the first frame; each later one
            // waits 0.1 to 0.2 seconds, so the default 5 are all present after about 0.4 to 0.8
            // seconds.
            if(m_currentTimeToCreate >= m_createDaley || m_arrThumbtack.Count == 0)
            {
                m_createDaley = Random.Range(0.1f, 0.2f);
                m_currentTimeToCreate = 0;

                CreateThumbtack();
            }

            // Spawning stops when the list size equals the count; BuildingMode resets both the
            // list and the timer for the next play.
            if(m_arrThumbtack.Count == m_countThumbtack)
            {
                m_needCreateThumbtacks = false;
            }
        }
    }

    private void CreateThumbtack()
    {
        GameObject thumbtack = null;

        thumbtack = Instantiate(m_prefThumbtack);
        thumbtack.transform.parent = gameObject.transform;
        // Each thumbtack is placed within 0.3 units of local (0.5, -0.5). The integer Random.Range
        // excludes its maximum, so the angle is 0 to 359 degrees and the spin -100 to 99 degrees
        // per second.
        thumbtack.transform.localPosition = new Vector3(0.5f + Random.Range(-0.3f, 0.3f), -0.5f + Random.Range(-0.3f, 0.3f), 0);
        thumbtack.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
        thumbtack.GetComponent<Rigidbody2D>().angularVelocity = Random.Range(-100, 100);

        m_arrThumbtack.Add(thumbtack);
    }
}
