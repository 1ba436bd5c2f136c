/*
 * Forwards StartAttack to the Buletality component on the parent object.
 */
using UnityEngine;

public class Buletality_main_anim : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}

	public void StartAttack()
	{
		transform.parent.GetComponent<Buletality>().StartAttack();
	}
}
