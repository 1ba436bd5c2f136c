/*
 * Turns the Rigidbody2D's gravity off, and back on at scale one.
 */
using UnityEngine;

public class ZeroGAffected : MonoBehaviour
{
	public void ZeroG()
	{
		GetComponent<Rigidbody2D>().gravityScale = 0;
	}

	public void ReduceZeroG()
	{
		GetComponent<Rigidbody2D>().gravityScale = 1;
	}
}
