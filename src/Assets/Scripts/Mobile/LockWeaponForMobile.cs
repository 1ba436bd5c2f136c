/*
 * Tracks which weapon ids are locked in a fixed table of 77 flags and, while the game is locked,
 * overlays a lock prefab on the matching build buttons. Init must run once on a scene instance
 * first: it fills the table, finds the PlacementGrid and copies the serialized prefab into a
 * static field, which the static methods then rely on. ShowGoldWeapon walks every button holder of
 * the building GUI, either adding locks (UpdateLocks, then MoveBackAtTop) or removing them
 * (DestroyBack). Lock switches the shared isLock flag and redraws the locks, and
 * IsWeaponInLockList lets other code ask whether a placed element's weapon type is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LockWeaponForMobile : MonoBehaviour
{

    [SerializeField]
    private GameObject m_lockPref;
    /// <summary>
    /// Static copy of m_lockPref, set in Init, so the static methods can instantiate it without an
    /// instance.
    /// </summary>
    static private GameObject m_staticLockPref = null;

    /// <summary>
    /// Indexed by weapon id or weapon type; entries Init never assigns keep the default false, so
    /// they count as unlocked.
    /// </summary>
    static private bool[] m_lockWeapon = new bool[77];
    private bool m_inited = false;

    static private PlacementGrid m_placementGrid = null;


    /// <summary>
    /// Guarded by the per-instance m_inited flag, but the table and references it writes are static
    /// and shared by all instances. The lock overlays are drawn only when IAPManager reports no
    /// full version.
    /// </summary>
    public void Init()
    {

        if (m_inited == false)
        {
            m_inited = true;

            m_lockWeapon[0] = false;
            m_lockWeapon[1] = false;
            m_lockWeapon[2] = false;
            m_lockWeapon[3] = false;
            m_lockWeapon[4] = false;
            m_lockWeapon[5] = false;
            m_lockWeapon[6] = true;
            m_lockWeapon[7] = true;
            m_lockWeapon[8] = false;
            m_lockWeapon[9] = false;
            m_lockWeapon[10] = false;
            m_lockWeapon[11] = false;
            m_lockWeapon[12] = false;
            m_lockWeapon[13] = true;
            m_lockWeapon[14] = true;
            m_lockWeapon[15] = true;
            m_lockWeapon[17] = true;
            m_lockWeapon[18] = true;
            m_lockWeapon[19] = false;
            m_lockWeapon[21] = true;
            m_lockWeapon[23] = true;
            m_lockWeapon[24] = true;
            m_lockWeapon[25] = true;
            m_lockWeapon[26] = false;
            m_lockWeapon[27] = true;
            m_lockWeapon[28] = true;
            m_lockWeapon[29] = true;
            m_lockWeapon[30] = true;
            m_lockWeapon[31] = true;
            m_lockWeapon[32] = false;
            m_lockWeapon[33] = true;
            m_lockWeapon[34] = true;
            m_lockWeapon[62] = false;
            m_lockWeapon[58] = false;
            m_lockWeapon[59] = false;
            m_lockWeapon[60] = false;
            m_lockWeapon[48] = false;
            m_lockWeapon[46] = false;
            m_lockWeapon[56] = false;
            m_lockWeapon[64] = false;
            m_lockWeapon[63] = false;
            m_lockWeapon[67] = false;
            m_lockWeapon[43] = false;
            m_lockWeapon[61] = false;


            m_lockWeapon[39] = true;
            m_lockWeapon[40] = true;
            m_lockWeapon[41] = true;
            m_lockWeapon[42] = true;
            m_lockWeapon[44] = true;
            m_lockWeapon[45] = true;
            m_lockWeapon[50] = true;
            m_lockWeapon[51] = true;
            m_lockWeapon[53] = true;
            m_lockWeapon[54] = true;
            m_lockWeapon[55] = true;
            m_lockWeapon[57] = true;
            m_lockWeapon[65] = true;
            m_lockWeapon[66] = true;
            m_lockWeapon[68] = true;
            m_lockWeapon[69] = true;
            m_lockWeapon[70] = true;

            m_placementGrid = GameObject.Find("PlacementGrid").GetComponent<PlacementGrid>();

            m_staticLockPref = m_lockPref;

            if (IAPManager.HasFullVersion() == false)
                ShowGoldWeapon(true);
        }
    }

    /// <summary>
    /// Spawns the lock as a sibling of the button rather than a child, offset from it; for example,
    /// a button at local x 100 gives a lock at (162.5, 62.5, 0), since y is fixed whatever the
    /// button's y.
    /// </summary>
    static private void CreateBack(GameObject _weapon)
    {
        GameObject lockObj = null;
        lockObj = Instantiate(m_staticLockPref);
        lockObj.name = m_staticLockPref.name;
        lockObj.transform.SetParent(_weapon.transform.parent);
        lockObj.transform.localScale = Vector3.one;
        Vector3 pos = _weapon.transform.localPosition;
        pos.x += 62.5f;
        pos.y = 62.5f;
        pos.z = 0;
        lockObj.GetComponent<RectTransform>().localPosition = pos;
        lockObj.SetActive(true);
    }

    /// <summary>
    /// Children named "lock" go to the start of the sibling order, so the UI draws them before, and
    /// therefore beneath, the other children.
    /// </summary>
    static private void MoveBackAtTop(GameObject _parent)
    {
        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            GameObject child = _parent.transform.GetChild(i).gameObject;
            if(child.name == "lock")
            {
                child.transform.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the children stay in place while the index
    /// loop runs.
    /// </summary>
    static private void DestroyBack(GameObject _parent)
    {
        for (int i = 0; i < _parent.transform.childCount; i++)
        {
            GameObject child = _parent.transform.GetChild(i).gameObject;
            if (child.name == "lock")
            {
                Destroy(child);
            }
        }
    }

    /// <summary>
    /// Unlocking first lets the placement grid apply the full-version weapons, then removes every
    /// lock overlay; locking adds them again.
    /// </summary>
    static public void Lock(bool _val)
    {
        isLock = _val;

        if(_val == false)
        {
            m_placementGrid.FullVersionWeapon();
        }

        ShowGoldWeapon(_val);
    }

    /// <summary>
    /// Reuses a child named like the prefab if the button already has one, otherwise instantiates
    /// one under the button, then centres it (anchoredPosition zero, z zero) and shows or hides it
    /// by _val. Ids that are not locked are left untouched.
    /// </summary>
    static void ShowGoldBack(int _id, Button _weapon, bool _val)
    {
        if (m_lockWeapon[_id])
        {
            Transform traLock = _weapon.transform.Find(m_staticLockPref.name);
            GameObject lockObj = null;

            if (traLock == null)
            {
                lockObj = Instantiate(m_staticLockPref, _weapon.transform);
                lockObj.transform.position = Vector3.zero;
                lockObj.name = m_staticLockPref.name;
            }
            else
            {
                lockObj = traLock.gameObject;
            }
            lockObj.transform.localScale = Vector3.one;

            Vector3 pos = lockObj.GetComponent<RectTransform>().localPosition;
            pos.z = 0;
            lockObj.GetComponent<RectTransform>().localPosition = pos;
            lockObj.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            lockObj.SetActive(_val);
        }
    }

    /// <summary>
    /// Returns silently when no object named "Canvas" exists.
    /// </summary>
    static public void ShowGoldWeapon(bool _val)
    {
        GameObject gameobj = GameObject.Find("Canvas");
        if (gameobj == null)
            return;

        BuildingGUI bgui = gameobj.GetComponent<GUIManager>().GetBuildingGUI();

        List<GameObject> holders = bgui.GetButtonsHolders();

        if (_val == true)
        {
            foreach (GameObject holder in holders)
            {
                UpdateLocks(holder);
                MoveBackAtTop(holder);
            }
        }
        else
        {
            foreach (GameObject holder in holders)
            {
                DestroyBack(holder);
            }
        }
    }

    /// <summary>
    /// Hand mode always answers false, as does an object without a GridElement; otherwise the
    /// weapon type indexes the table directly, so a type outside 0 to 76 throws
    /// IndexOutOfRangeException.
    /// </summary>
    static public bool IsWeaponInLockList(GameObject _weapon)
    {
        if (GameMode.IsHandMode() == true)
            return false;

        bool lockList = false;
        if (_weapon.GetComponent<GridElement>() != null)
        {
            int weapon_type = _weapon.GetComponent<GridElement>().GetWeaponType();
            lockList = m_lockWeapon[weapon_type];
        }

        return lockList;
    }

    /// <summary>
    /// Starts locked until Lock(false) is called.
    /// </summary>
    static private bool m_isLock = true;
    static public bool isLock
    {
        get { return m_isLock; }
        private set { m_isLock = value; }
    }

    /// <summary>
    /// Children without a WeaponButton are skipped; each locked id gets a new overlay from
    /// CreateBack.
    /// </summary>
    static public void UpdateLocks(GameObject parent)
    {
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            GameObject weapon = parent.transform.GetChild(i).gameObject;
            if (weapon.GetComponent<WeaponButton>() == null) continue;
            int weaponId = weapon.GetComponent<WeaponButton>().m_weaponId;
            if (m_lockWeapon[weaponId] == true)
            {
                CreateBack(weapon);
            }
        }
    }
}
