/*
 * While the grandparent icegun is attacking, freezes any Monstro whose child collider enters this
 * trigger.
 */
using UnityEngine;

public class IceMonsterSensor : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		icegun gun = transform.parent.parent.GetComponent<icegun>();
		if(gun && gun.IsAttacking())
		{
			Monstro monstro = other.transform.parent.GetComponent<Monstro>();
			if(monstro)
			{
				monstro.Freez();
			}
		}
	}
}
