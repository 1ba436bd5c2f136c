/*
 * Passes the animation's StartSpawnBlood call on to the parent Sawality.
 */
using UnityEngine;

public class Sawality_animation : MonoBehaviour
{
	public void StartSpawnBlood()
	{
		transform.parent.GetComponent<Sawality>().StartSpawnBlood();
	}
}
