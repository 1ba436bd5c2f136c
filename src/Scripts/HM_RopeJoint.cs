/*
 * Destroys the owning rope when a joint on this object breaks.
 */
using UnityEngine;

public class HM_RopeJoint : MonoBehaviour {

    private void OnJointBreak2D(Joint2D joint)
    {
        GetComponentInParent<HM_Rope>().Break();
    }
}
