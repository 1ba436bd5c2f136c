/*
 * Each particle collision spawns a blood decal at every contact point, turned by a random angle
 * from 1 to 359.
 */
using UnityEngine;

public class BloodParticles : MonoBehaviour 
{
	ParticleCollisionEvent[] collisionEvents = new ParticleCollisionEvent[16];
	void OnParticleCollision(GameObject other) 
	{
		
		ParticleSystem p = GetComponent<ParticleSystem>();
		int size = p.GetSafeCollisionEventSize();

		// The buffer only grows, to the size the particle system reports as safe, so no collision
		// event is dropped.
		if (collisionEvents.Length < size) 
		{
			collisionEvents = new ParticleCollisionEvent[size];
		}
		int numCollisionEvents = p.GetCollisionEvents(other, collisionEvents);
		int i = 0;
		while (i < numCollisionEvents) 
		{
			Vector3 pos = collisionEvents[i].intersection;

			Game.instance.decalManager.SpawnOnlyBloodDeal(pos, Random.Range(1, 360), 0.4f);

			i++;
		}
	}
}
