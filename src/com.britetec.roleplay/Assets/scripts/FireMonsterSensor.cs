/*
 * While the grandparent Firegun is attacking, burns any Monstro whose child collider enters this
 * trigger.
 */
using UnityEngine;

public class FireMonsterSensor : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		Firegun gun = transform.parent.parent.GetComponent<Firegun>();
		if(gun && gun.IsAttacking())
		{
			Monstro monstro = other.transform.parent.GetComponent<Monstro>();
			if(monstro)
			{
				monstro.Burn();
			}
		}
	}
}
