/*
 * A trigger around a teleport passes entering objects to the TeleportManager on Managers, with
 * this sensor's grandparent as the start teleport. During play, the listed projectile tags and
 * names go to TeleportBullets. Ragdoll parts go to TeleportOther or request a full ragdoll
 * teleport.
 */
using UnityEngine;

/// <summary>
/// Класс отвечает за специальный сенсор вокруг телепортации 
/// </summary>
public class TeleportSensor : MonoBehaviour {
	private TeleportManager 									m_teleportManager;
	private Ragdoll 											m_ragdoll;

	public bool 												m_ignoreRagdoll = false;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
		m_teleportManager = GameObject.Find("Managers").GetComponent<TeleportManager>();
	}

	void OnTriggerEnter2D (Collider2D _collider)
	{
		if(Game.state != "play"){
			return;
		}

		if(m_teleportManager == null)
		{
			return;
		}

		if(Game.instance.GetRagdoll() == null)
		{
			return;
		}
		//телепортируем любые снаряды
		if(_collider.gameObject.tag == "baloon" ||
		   _collider.gameObject.tag == "hm_bomb"||
			_collider.gameObject.tag == "water_fish"||
			_collider.gameObject.tag == "spider"||
			_collider.name == "goblin" ||
		   _collider.gameObject.tag == "hm_rocket" ||
			_collider.gameObject.name == "Bugs")
			m_teleportManager.TeleportBullets(_collider.gameObject, gameObject.transform.parent.parent.gameObject);

		m_ragdoll = GameObject.Find("ragdoll").GetComponent<Ragdoll>();

		if(_collider.gameObject.tag == "Player"){
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();

			//телепортируем осколки, гвозди, молотки
			if(part.GetPartType() == 13 || 
			   part.GetPartType() == 14 || 
			   part.GetPartType() == 15 || 
			   part.GetPartType() == 16){
			   m_teleportManager.TeleportOther(part.gameObject, gameObject.transform.parent.parent.gameObject);
			   return;
			}
			//телепортируем все части, кроме нижней половины если она не живая
			else if(part.isDead && part.GetPartType() != 6 && part.GetPartType() != 7 && part.GetPartType() != 8){
				if(!m_ragdoll.isOnRocket ||
				   m_ragdoll.rocket.GetComponent<Barrel>().connectedPart != _collider.gameObject){

					Achievement212.AddPart(_collider.gameObject.GetComponent<RagdollPart>());

					m_teleportManager.TeleportOther(_collider.gameObject, gameObject.transform.parent.parent.gameObject);
					return;
				}
			}

			// TeleportManager sets this for 0.1 s after a teleport, so the arriving ragdoll is not
			// sent straight back.
			if(m_ignoreRagdoll)
				return;
				
			if(m_ragdoll.isTeleportation){
				m_ragdoll.AfterTeleportation();
				WeaponSound.resetTeleportTime();
			}else{
				m_teleportManager.NeedTeleportation(gameObject.transform.parent.parent.gameObject, _collider.gameObject);
			}
		}
	}
}
