/*
 * Colors child weapon icons to show which weapons a load needs and has. Each update first resets
 * every child to m_baseColor. It then finds the icon for each id and paints it base when the
 * weapon is needed and available, red when needed but missing, and faint at alpha 0.11 otherwise.
 * Any red icon makes CanBeLoaded return false until the next update, and it also returns false
 * before the first update.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsChecker : MonoBehaviour
{
    public Color m_baseColor;

    private Color m_disableColor = new Color(1, 0, 0, 1);

    private bool m_inited = false;
    private bool m_canBeLoaded = false;

    void Init()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Image icon = transform.GetChild(i).GetComponent<Image>();
            icon.color = m_baseColor;
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// A linear scan that expects a WeaponUnlockIcon on every child. It returns the first match
    /// with its color reset to base, or null.
    /// </summary>
    Image GetIcon(int weaponId)
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            WeaponUnlockIcon icon = transform.GetChild(i).GetComponent<WeaponUnlockIcon>();

            if (icon.m_weaponId == weaponId)
            {
                Image im = icon.GetComponent<Image>();
                im.color = m_baseColor;
                return im;
            }
        }

        return null;
    }

    public void UpdateIcons(bool[] have, bool[] need)
    {
        m_canBeLoaded = true;

        Init();

        // Ids 0 to 76 are checked, and have and need are read only at ids that have an icon.
        for (int i = 0; i < 77; ++i)
        {
            Image im = GetIcon(i);

            if (im != null)
            {
                bool h = have[i];
                bool n = need[i];

                if (h && n)
                {
                    im.color = m_baseColor;
                }
                else if (!h && n)
                {
                    im.color = m_disableColor;
                    m_canBeLoaded = false;
                }
                else
                {
                    im.color = new Color(m_baseColor.r, m_baseColor.g, m_baseColor.b, 0.11f);
                }
            }
        }
    }

    public void UpdateIconsFromLists(System.Collections.Generic.List<int> have, System.Collections.Generic.List<int> need, bool[] usedWeapons)
    {

        m_canBeLoaded = true;

        Init();

        for (int i = 0; i < need.Count; ++i)
        {
            Image im = GetIcon(i);

            if (im != null)
            {
                int h = have[i];
                int n = need[i];
                bool un = usedWeapons[i];

                // An id with need 0 is never base or red. With have 0, need 0 and used, both tests
                // fail and the icon goes faint, while have 1, need 2 and used gives red.
                if (h >= n && n > 0 && un)
                {
                    im.color = m_baseColor;
                }
                else if (h < n && un)
                {
                    im.color = m_disableColor;
                    m_canBeLoaded = false;
                }
                else
                {
                    im.color = new Color(m_baseColor.r, m_baseColor.g, m_baseColor.b, 0.11f);
                }
            }
        }
    }

    public bool CanBeLoaded()
    {
        return m_canBeLoaded;
    }

}
