/*
 * Relays flying away, chewing and body hiding to the nearest Dragonality on this object or its
 * parents.
 */
using UnityEngine;

public class DragonalityAnim : MonoBehaviour
{
    public void EndAnim()
    {
        GetComponentInParent<Dragonality>().FlyAway();
    }
	public void StartChew()
	{
        GetComponentInParent<Dragonality>().StartChew();
    }
	public void StartHideBody()
	{
		GetComponentInParent<Dragonality>().StartHideBody();
	}
}
