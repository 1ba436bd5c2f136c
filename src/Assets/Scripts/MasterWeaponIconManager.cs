/*
 * Highlights one weapon icon among the MasterWeaponIcon children. Update waits three frames, then
 * Init gathers the children once and darkens them all; until then the list is empty and
 * ActivateIcon does nothing. ActivateIcon works only while Game.state is play and lights the first
 * icon with a matching id. ResetIcons darkens all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterWeaponIconManager : MonoBehaviour {

    private bool m_inited;

    private List<MasterWeaponIcon> m_icons = new List<MasterWeaponIcon>();

    int m_delay = 3;

    void Init()
    {
        m_inited = true;
        m_icons.AddRange(GetComponentsInChildren<MasterWeaponIcon>());

        ResetIcons();
    }

    void Update()
    {
        if (m_inited == false)
        {
            --m_delay;
            if (m_delay < 1)
            {
                Init();
            }
        }
    }

    public void ActivateIcon(int weaponId)
    {
        if (Game.state == "play")
        {
            foreach (MasterWeaponIcon m_icon in m_icons)
            {
                if (m_icon.m_weaponId == weaponId)
                {
                    m_icon.Activate();
                    break;
                }
            }
        }
    }

    public void ResetIcons()
    {
        foreach (MasterWeaponIcon m_icon in m_icons)
        {
            m_icon.DeActivate();
        }
    }
}
