/*
 * Tracks which weapon ids have damaged the ragdoll during one play, within the category (cold,
 * elemental, explosive, firearms, other) set by the first tracked hit. Init builds one Weapon
 * entry per id in the five lists and finds the icon manager, so it must run before RecordDamage or
 * ResetRecord. RecordDamage merges some ids into others, lights an icon, marks matching entries,
 * and sets the fail flag when a later hit falls outside the chosen category. GetDamageType and
 * IsDamageTypeRecorded then report whether every id in that category, or in all categories after a
 * failure, has been recorded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RagdollDamageChecker
{
    /// <summary>
    /// The five id lists are fixed in the static constructor, and GetDamageType tells them apart by
    /// reference, so they must not be replaced.
    /// </summary>
    static List<int> m_coldWeaponTypes;
    static List<int> m_explosiveWeaponTypes;
    static List<int> m_firearmsWeaponTypes;
    static List<int> m_elementalWeaponTypes;
    static List<int> m_otherWeaponTypes;
    /// <summary>
    /// Null until the first tracked hit. After that it holds one of the five list instances, or the
    /// combined list built by DealTestDamage.
    /// </summary>
    static List<int> m_collectingDamageType;
    static List<Weapon> m_allWeapons;

    static MasterWeaponIconManager m_masterIconManager;

    /// <summary>
    /// Set once a hit comes from outside the collecting category. While set, GetDamageType reports
    /// ALL.
    /// </summary>
    static bool m_failOnThisPlay;


    public static bool isFailOnThisPlay { get { return m_failOnThisPlay; } }

    public enum DamageType { ALL = 0, COLD, ELEMENTAL, FIREARMS, EXPLOSIVE, OTHER };

    static RagdollDamageChecker()
    {
        // No id appears in more than one list, so GetArrayByWeaponType and the category checks
        // find at most one match.
        m_coldWeaponTypes = new List<int>();
        m_coldWeaponTypes.Add(9);
        m_coldWeaponTypes.Add(43);
        m_coldWeaponTypes.Add(10);
        m_coldWeaponTypes.Add(56);
        m_coldWeaponTypes.Add(12);
        m_coldWeaponTypes.Add(61);
        m_coldWeaponTypes.Add(17);
        m_coldWeaponTypes.Add(26);
        m_coldWeaponTypes.Add(48);
        m_coldWeaponTypes.Add(42);
        m_coldWeaponTypes.Add(39);

        m_explosiveWeaponTypes = new List<int>();
        m_explosiveWeaponTypes.Add(0);
        m_explosiveWeaponTypes.Add(62);
        m_explosiveWeaponTypes.Add(30);
        m_explosiveWeaponTypes.Add(15);
        m_explosiveWeaponTypes.Add(18);
        m_explosiveWeaponTypes.Add(66);
        m_explosiveWeaponTypes.Add(68);

        m_firearmsWeaponTypes = new List<int>();
        m_firearmsWeaponTypes.Add(4);
        m_firearmsWeaponTypes.Add(19);
        m_firearmsWeaponTypes.Add(5);
        m_firearmsWeaponTypes.Add(28);
        m_firearmsWeaponTypes.Add(24);
        m_firearmsWeaponTypes.Add(7);
        m_firearmsWeaponTypes.Add(6);
        m_firearmsWeaponTypes.Add(46);
        m_firearmsWeaponTypes.Add(67);
        m_firearmsWeaponTypes.Add(50);
        m_firearmsWeaponTypes.Add(53);
        m_firearmsWeaponTypes.Add(31);

        m_elementalWeaponTypes = new List<int>();
        m_elementalWeaponTypes.Add(14);
        m_elementalWeaponTypes.Add(33);
        m_elementalWeaponTypes.Add(69);
        m_elementalWeaponTypes.Add(54);
        m_elementalWeaponTypes.Add(55);
        m_elementalWeaponTypes.Add(13);

        m_otherWeaponTypes = new List<int>();
        m_otherWeaponTypes.Add(1);
        m_otherWeaponTypes.Add(11);
        m_otherWeaponTypes.Add(32);
        m_otherWeaponTypes.Add(21);
        m_otherWeaponTypes.Add(23);
        m_otherWeaponTypes.Add(25);
        m_otherWeaponTypes.Add(27);
        m_otherWeaponTypes.Add(58);
        m_otherWeaponTypes.Add(64);
        m_otherWeaponTypes.Add(65);

        m_collectingDamageType = null;

        m_allWeapons = new List<Weapon>();
        m_masterIconManager = null;
        m_failOnThisPlay = false;
    }

    /// <summary>
    /// One tracked weapon id, and whether it has dealt damage since the last reset.
    /// </summary>
    private class Weapon
    {
        private int m_type;
        private bool m_worked;

        public Weapon(int type)
        {
            m_type = type;
            m_worked = false;
        }

        public void Reset()
        {
            m_worked = false;
        }

        public void SetWorked()
        {
            m_worked = true;
        }

        public bool isWorked { get { return m_worked; } }
        public int type { get { return m_type; } }
    }

    public static void Init()
    {
        // Clearing first means repeated Init calls rebuild the entries instead of duplicating
        // them, and every worked flag starts false.
        m_allWeapons.Clear();

        m_coldWeaponTypes.ForEach((x) => { m_allWeapons.Add(new Weapon(x)); });
        m_explosiveWeaponTypes.ForEach((x) => { m_allWeapons.Add(new Weapon(x)); });
        m_firearmsWeaponTypes.ForEach((x) => { m_allWeapons.Add(new Weapon(x)); });
        m_elementalWeaponTypes.ForEach((x) => { m_allWeapons.Add(new Weapon(x)); });
        m_otherWeaponTypes.ForEach((x) => { m_allWeapons.Add(new Weapon(x)); });

        // Throws if the object or component is missing. Later icon calls depend on this reference.
        m_masterIconManager = GameObject.Find("BaseGUI_holder").GetComponent<MasterWeaponIconManager>();

    }

    public static void RecordDamage(int weaponType)
    {
        // Damage is recorded only when the game mode reports 2.
        if(GameMode.GetGameMode() != 2)
        {
            return;
        }

        // Ids 2 and 3 are recorded as 1, 59 and 60 as 58, 70 as 48, and 34 as 28. All other ids
        // pass through unchanged.
        int n_type = CheckEqualsWeapons(weaponType);

        // The icon is activated for every hit, even if the id is untracked or was already
        // recorded.
        SelectIcon(n_type);
       
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            // Only the first hit from an id counts. Repeat hits skip the category check, so they
            // can never set the fail flag.
            if (m_allWeapons[i].type == n_type && !m_allWeapons[i].isWorked)
            {
                if (m_collectingDamageType == null)
                {
                    // The id came from m_allWeapons, which is built from the five lists, so this
                    // lookup never returns null here.
                    m_collectingDamageType = GetArrayByWeaponType(n_type);
                }
                else
                {
                    if (!m_collectingDamageType.Contains(n_type))
                    {
                        m_failOnThisPlay = true;
                    }
                }
                
                m_allWeapons[i].SetWorked();
            }
        }
    }

    public static void PrintAll()
    {
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            Debug.Log(m_allWeapons[i].type + " " + m_allWeapons[i].isWorked);
        }
    }

    /// <summary>
    /// Logs only the entries not yet recorded.
    /// </summary>
    public static void PrintNotRecorder()
    {
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (!m_allWeapons[i].isWorked)
                Debug.Log(m_allWeapons[i].type + " " + m_allWeapons[i].isWorked);
        }
    }

    public static void PrintRecorder()
    {
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (m_allWeapons[i].isWorked)
                Debug.Log(m_allWeapons[i].type + " " + m_allWeapons[i].isWorked);
        }
    }

    public static void PrintByType(DamageType type)
    {
        List<int> n_arr = new List<int>();
        switch (type)
        {
            case DamageType.ALL:
                // A null list makes the loop below log every entry.
                n_arr = null;
                break;
            case DamageType.COLD:
                n_arr = m_coldWeaponTypes;
                break;
            case DamageType.ELEMENTAL:
                n_arr = m_elementalWeaponTypes;
                break;
            case DamageType.EXPLOSIVE:
                n_arr = m_explosiveWeaponTypes;
                break;
            case DamageType.FIREARMS:
                n_arr = m_firearmsWeaponTypes;
                break;
            case DamageType.OTHER:
                n_arr = m_otherWeaponTypes;
                break;
            default:
                break;
        }
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (n_arr != null)
            {
                if (n_arr.Contains(m_allWeapons[i].type))
                {
                    Debug.Log(m_allWeapons[i].type + " " + m_allWeapons[i].isWorked);
                }
            }
            else
            {
                Debug.Log(m_allWeapons[i].type + " " + m_allWeapons[i].isWorked);
            }
        }
    }

    /// <summary>
    /// Requires Init to have run, because RestIcons uses the icon manager.
    /// </summary>
    public static void ResetRecord()
    {
        m_failOnThisPlay = false;
        m_allWeapons.ForEach((x) => { x.Reset(); });

        RestIcons();
        // Clearing the category lets the next tracked hit choose a new one.
        m_collectingDamageType = null;
    }

    static void RestIcons()
    {
        m_masterIconManager.ResetIcons();
    }

    static void SelectIcon(int type)
    {
        m_masterIconManager.ActivateIcon(type);
    }

    public static void DealTestDamage(DamageType type)
    {
        // With an unlisted enum value the list stays empty, so nothing is marked.
        List<int> n_arr = new List<int>();
        int n_testWeaponType = 0;
        switch (type)
        {
            case DamageType.ALL:

                // For ALL this combined list is a new instance, so GetDamageType matches none of
                // the five lists and falls through to ALL.
                n_arr.AddRange(m_coldWeaponTypes);
                n_arr.AddRange(m_elementalWeaponTypes);
                n_arr.AddRange(m_explosiveWeaponTypes);
                n_arr.AddRange(m_firearmsWeaponTypes);
                n_arr.AddRange(m_otherWeaponTypes);
                break;
            case DamageType.COLD:
                n_arr = m_coldWeaponTypes;
                n_testWeaponType = 10;
                break;
            case DamageType.ELEMENTAL:
                n_arr = m_elementalWeaponTypes;
                n_testWeaponType = 54;
                break;
            case DamageType.EXPLOSIVE:
                n_arr = m_explosiveWeaponTypes;
                n_testWeaponType = 0;
                break;
            case DamageType.FIREARMS:
                n_arr = m_firearmsWeaponTypes;
                n_testWeaponType = 6;
                break;
            case DamageType.OTHER:
                n_arr = m_otherWeaponTypes;
                n_testWeaponType = 1;
                break;
            default:
                break;
        }

        // Marking every id in the list makes IsDamageTypeRecorded true for this type without real
        // hits.
        m_collectingDamageType = n_arr;

        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (n_arr.Contains(m_allWeapons[i].type))
            {
                m_allWeapons[i].SetWorked();
            }
        }

        // Deals 8E4 damage to every live part, tagged with the sample id picked above (0 for ALL).
        Game.instance.GetRagdoll().AllAlivePartsTakeDamage(8E4f, n_testWeaponType, Vector2.zero, null);

        Game.instance.GetRagdoll().AllAlivePartsTakeDamage(8E4f, n_testWeaponType, Vector2.zero, null);
    }

    public static bool IsCurrentDamageTypeRecorded()
    {
        // After a failure GetDamageType returns ALL, so this requires every tracked id to be
        // recorded.
        return IsDamageTypeRecorded(GetDamageType());
    }

    public static bool IsDamageTypeRecorded(DamageType type)
    {
        switch (type)
        {
            case DamageType.ALL:
                return IsAllRecorded();
            case DamageType.COLD:
                return IsRecorded(m_coldWeaponTypes);

            case DamageType.ELEMENTAL:
                return IsRecorded(m_elementalWeaponTypes);

            case DamageType.EXPLOSIVE:

                return IsRecorded(m_explosiveWeaponTypes);

            case DamageType.FIREARMS:

                return IsRecorded(m_firearmsWeaponTypes);

            case DamageType.OTHER:
                return IsRecorded(m_otherWeaponTypes);

            default:
                break;
        }

        // Reached only for values outside the enum.
        return false;
    }

    static List<int> GetArrayByWeaponType(int weapType)
    {
        if (m_coldWeaponTypes.Contains(weapType))
        {
            return m_coldWeaponTypes;
        }

        if (m_elementalWeaponTypes.Contains(weapType))
        {
            return m_elementalWeaponTypes;
        }

        if (m_explosiveWeaponTypes.Contains(weapType))
        {
            return m_explosiveWeaponTypes;
        }

        if (m_firearmsWeaponTypes.Contains(weapType))
        {
            return m_firearmsWeaponTypes;
        }

        if (m_otherWeaponTypes.Contains(weapType))
        {
            return m_otherWeaponTypes;
        }

        return null;
    }

    /// <summary>
    /// True when no tracked entry whose id is in the list remains unrecorded. An empty list returns
    /// true.
    /// </summary>
    static bool IsRecorded(List<int> types)
    {
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (types.Contains(m_allWeapons[i].type) && !m_allWeapons[i].isWorked)
            {
                return false;
            }
        }

        return true;
    }

    static bool IsAllRecorded()
    {
        for (int i = 0; i < m_allWeapons.Count; i++)
        {
            if (!m_allWeapons[i].isWorked)
            {
                return false;
            }
        }

        return true;
    }

    static int CheckEqualsWeapons(int weaponType)
    {
        switch (weaponType)
        {
            case 2:
            case 3:
                return 1;

            case 59:
            case 60:
                return 58;

            case 70:
                return 48;

            case 34:
                return 28;

            default:
                return weaponType;
        }
    }

    public static DamageType GetDamageType()
    {
        if (m_failOnThisPlay)
        {
            return DamageType.ALL;
        }

        // Reference comparison. For example, after a first hit with id 10, m_collectingDamageType
        // is m_coldWeaponTypes and this returns COLD.
        if (m_collectingDamageType == m_coldWeaponTypes)
        {
            return DamageType.COLD;
        }

        if (m_collectingDamageType == m_elementalWeaponTypes)
        {
            return DamageType.ELEMENTAL;
        }

        if (m_collectingDamageType == m_explosiveWeaponTypes)
        {
            return DamageType.EXPLOSIVE;
        }

        if (m_collectingDamageType == m_firearmsWeaponTypes)
        {
            return DamageType.FIREARMS;
        }

        if (m_collectingDamageType == m_otherWeaponTypes)
        {
            return DamageType.OTHER;
        }

        // Covers both a null category (no hit yet) and the combined list from DealTestDamage.
        return DamageType.ALL;
    }

    //cold damage check
    public static bool IsColdWeaponType(int weaponType)
    {
        if (m_coldWeaponTypes.Contains(weaponType))
        {
            return true;
        }

        return false;
    }

}
