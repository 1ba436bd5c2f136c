/*
 * A weapon that lodges in the ragdoll on its first Player-tagged trigger contact. Start picks the
 * blood effect for the current skin and hides it. The trigger handler pushes the hit object. Stuck
 * then removes the weapon's physics, parents it to that object, shows the blood and spawns decals
 * and a hit sound.
 */
using UnityEngine;

public class ColdweaponalityWeapon : MonoBehaviour
{
	[SerializeField]
	private GameObject						m_blood;
	[SerializeField]
	private GameObject						m_bloodRobot;
	[SerializeField]
	private GameObject						m_bloodZombie;
	[SerializeField]
	private GameObject						m_bloodLog;
	private GameObject						m_mainBlood;
	private Rigidbody2D						m_rigBody;
	private bool							m_inBody = false;
	void Start ()
	{
		m_rigBody = GetComponentInParent<Rigidbody2D>();
		SetBlood();
		m_mainBlood.SetActive(false);
	}
	
	void Update ()
	{
		
	}
	private void SetBlood()
	{
		m_blood.SetActive(false);
		m_bloodLog.SetActive(false);
		m_bloodRobot.SetActive(false);
		m_bloodZombie.SetActive(false);
		// All four effects start hidden; the one chosen here is the only one Stuck reveals.
		switch (SkinManager.instance.skinType)
		{
			case(SkinEnum.Dummy):
				m_mainBlood = m_blood;
				break;
			case(SkinEnum.LogSkin):
				m_mainBlood = m_bloodLog;
				break;
			case(SkinEnum.Robot):
				m_mainBlood = m_bloodRobot;
				break;
			case(SkinEnum.Zombi):
				m_mainBlood = m_bloodZombie;
				break;
		}
	}
	
	void OnTriggerEnter2D(Collider2D collision)
	{
		if (m_inBody) return;
		if (collision.tag == "Player" && m_inBody == false)
		{
			m_inBody = true;
			// A force of 100 along the weapon's local x axis is applied to the hit object before
			// the weapon attaches to it.
			Vector3 f = transform.right*100;
			collision.gameObject.GetComponent<Rigidbody2D>().AddForce(f);
			Stuck(collision.transform);
		}
	}
	private void	Stuck(Transform parentTransform)
	{
		// Removing the rigidbody found in Start and this collider ends further physics and trigger
		// events, so the weapon then moves only with its new parent.
		Destroy(m_rigBody);
		Destroy(GetComponent<Collider2D>());
		transform.SetParent(parentTransform);
		m_mainBlood.SetActive(true);
		// Five SpawnAllBlood calls at the impact point, each along the weapon's local x axis.
		for (int i = 0; i < 5; i++)
		{
			{
				DecalManager.instance.SpawnAllBlood(null, transform.position, transform.right , 1f, true, true);
			}
		}
		SoundManager.PlayCDWeaponHit(0.5f);
	}
}
