/*
 * Forwards any rope joint break to the parent balloon's RopeBreak.
 */
using UnityEngine;

public class HM_BalloonRopeJoint : MonoBehaviour {
	void OnJointBreak2D(Joint2D joint){
		GetComponentInParent<HM_Balloon>().RopeBreak();
	}
}
