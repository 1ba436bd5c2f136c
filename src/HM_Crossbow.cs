/*
 * Crossbow weapon built on HM_BaseWeapon, exposing a bolt prefab field to the Inspector.
 */
using UnityEngine;






public class HM_Crossbow : HM_BaseWeapon

{

    [SerializeField]

    [Space( 10 )]

    private GameObject m_boltPref;



    #region MONO_BEHAVIOUR

    #endregion

}
