/*
 * Starts blood on the linked Coldweaponality when the sword's trigger touches a Player-tagged
 * collider, unless the ragdoll has already broken apart.
 */
using UnityEngine;

public class ColdweaponalitySword : MonoBehaviour
{
	private Coldweaponality m_coldweaponality;
	public	void SetColdweaponality(Coldweaponality coldweaponality)
	{
		m_coldweaponality = coldweaponality;
	}
	void OnTriggerEnter2D(Collider2D collision)
	{
		if (Game.instance.GetRagdoll().isBreaked == true)
			return;
		if (collision.tag == "Player")
		{
			m_coldweaponality.StartBlood();
		}
	}
}
