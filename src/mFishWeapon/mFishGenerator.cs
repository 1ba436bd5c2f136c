/*
 * Launches fishes, keeping one waiting fish at the radius renderer's position, turned to
 * m_rotationSpeed degrees. When a ragdoll grabs that fish, Reload files it as launched, updates
 * the progressor and empties the slot. FixedUpdate then makes a new fish while in S_SHOT with ammo
 * left. BuildingMode destroys launched fishes and makes sure a waiting one exists. PlayMode sets
 * ammo to max minus one to count the fish already waiting.
 */
using System.Collections.Generic;
using UnityEngine;

public class mFishGenerator : BaseWeapon
{
    public GameObject m_fishPrefab;

    GameObject m_currentFish;
    CircleProgressor m_progressor;
    List<GameObject> m_launchedFishes = new List<GameObject>();
    Vector3 m_lastPosDealDamage = Vector3.zero;

    protected override void Start()
    {
        base.Start();
        m_progressor = transform.Find("circle_progressor").GetComponent<CircleProgressor>();
        m_progressor.SetVals(1, 1);
        m_progressorLayer = "WeaponsDungeonBack";
        if (!m_isInMouse)
        {
            // Start uses order 21 here; the other layer calls use m_progressorOrderInLayer.
            m_progressor.SetLayer(m_progressorLayer, 21);
        }
        CreateFish();
    }

    void CreateFish()
    {
        // Every created fish costs one ammo, including those made by Start and BuildingMode.
        m_ammo--;
        m_currentFish = Instantiate(m_fishPrefab, m_radiusRenderer.transform.position, new Quaternion(), transform);
        // m_rotationSpeed is used as the z angle. ChangeDirection steps it by 90: 0, 90, 180, 270,
        // 360.
        m_currentFish.transform.eulerAngles = new Vector3(0, 0, m_rotationSpeed);
        m_currentFish.GetComponent<mFishCollider>().Init(this, m_damage, true);
        m_currentFish.name = "dungeonFish";
        m_launchedFishes.Add(m_currentFish);
        if (m_isInMouse)
        {
            // A fish made while the weapon is held by the mouse takes the selected sorting layer
            // with the rest of the weapon.
            m_grid.RestoreObjectSortingLayers(gameObject);
            m_grid.SetObjectSortingLayerRecursively(gameObject, "SelectedWeapon");
        }
    }

    public override void BuildingMode()
    {
        base.BuildingMode();
        // The waiting fish is kept and the others destroyed. Clear also drops it from the list,
        // and Reload adds it back if needed.
        for (int i = 0; i < m_launchedFishes.Count; i++)
        {
            if (m_launchedFishes[i] != null && m_launchedFishes[i] != m_currentFish)
            {
                Destroy(m_launchedFishes[i]);
            }
        }
        m_launchedFishes.Clear();
        if (m_currentFish == null)
        {
            CreateFish();
        }
        else
        {
            m_currentFish.GetComponent<mFishCollider>().ShowArrow(true);
        }
        m_progressor.SetVals(1, 1);
    }

    public void Reload()
    {
        if (!m_launchedFishes.Contains(m_currentFish))
        {
            m_launchedFishes.Add(m_currentFish);
        }
        m_progressor.SetVals(m_ammo, m_maxAmmo);
        m_currentFish = null;
        ChangeState(S_AIM);
    }
    public override void PlayMode()
    {
        base.PlayMode();
        if (m_currentFish)
        {
            m_currentFish.GetComponent<mFishCollider>().ShowArrow(false);
        }
        // Overrides the decrement done by any CreateFish while building. With m_maxAmmo 3, play
        // starts at 2 because one fish is already placed.
        m_ammo = m_maxAmmo - 1;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Reload sets S_AIM, so the next fish appears only after the base logic returns to S_SHOT.
        if (m_state == S_SHOT && m_ammo > 0 && m_currentFish == null)
        {
            CreateFish();
        }
    }

    public void ChangeDirection()
    {
        m_rotationSpeed += 90;
        if (m_currentFish != null)
        {
            m_currentFish.transform.eulerAngles = new Vector3(0, 0, m_rotationSpeed);
        }
    }

    public override void Place()
    {
    }

    public Vector3 lastPosDealDamage
    {
        get
        {
            return m_lastPosDealDamage;
        }
        set
        {
            m_lastPosDealDamage = value;
        }
    }

    public override void InitLevel(int lvl)
    {
        m_lvl = lvl;
        switch (m_lvl)
        {
            case 1:
                break;
            case 2:
                // Level 2 sets m_maxAmmoMultipler to 1.5; level 1 leaves it unchanged.
                m_maxAmmoMultipler = 1.5f;
                break;
        }
    }
    public override void SetProgressorLayer(string _layerName)
    {
        transform.Find("circle_progressor").GetComponent<CircleProgressor>().SetLayer(_layerName, m_progressorOrderInLayer);
    }
    public override void ResetProgressorLayer()
    {
        // While the weapon is held by the mouse, the progressor keeps its current layer.
        if (m_isInMouse)
        {
            return;
        }
        m_progressor.SetLayer(m_progressorLayer, m_progressorOrderInLayer);
    }
}
