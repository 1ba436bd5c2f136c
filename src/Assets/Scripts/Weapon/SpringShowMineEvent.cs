/*
 * Passes a ShowMine call on to the Spring on this object or a parent.
 */
using UnityEngine;

public class SpringShowMineEvent : MonoBehaviour 
{

	public void ShowMine()
    {
        GetComponentInParent<Spring>().ShowMine();
    }

}
