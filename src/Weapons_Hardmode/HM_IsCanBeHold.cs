using UnityEngine;

// marks the hand mode objects that a balloon may lift (HM_Balloon looks for it in the parents of what it hits)
public class HM_IsCanBeHold : MonoBehaviour 
{
}
