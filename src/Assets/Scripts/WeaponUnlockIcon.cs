/*
 * Tags an icon with the weapon id that WeaponsChecker matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUnlockIcon : MonoBehaviour {
    public int m_weaponId;
    public HM_WeaponType m_hmWeaponId = HM_WeaponType.NONE;
}
