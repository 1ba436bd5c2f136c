/*
 * Breaks the ragdoll apart the first time a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class Coldweaponality_sword : MonoBehaviour
{
	void OnTriggerEnter2D( Collider2D collision )
	{
		if( !Game.instance.GetRagdoll().isBreaked && collision.tag == "Player" )
		{
			Game.instance.GetRagdoll().BreakApart();
		}
	}
}
