/*
 * Spawns pooled floating damage numbers; DontDestroyOnLoad keeps the manager alive across scene
 * loads.
 */
using UnityEngine;

public class DamagesManager : MonoBehaviour {
	
	public GameObject m_damageDone_prefab = null;
	
	public const float DAMAGE_LIFE_TIME = 1.0f;
	
	private GUIManager m_guiManager;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	public void AddDamage(Vector3 pos, float damage)
	{
		// With no PoolManager, no number is shown.
		if (PoolManager.instance!=null)
		{
			// Keeps the hit's x and y but takes z from the prefab.
			Vector3 newPos = new Vector3(pos.x, pos.y, m_damageDone_prefab.transform.position.z);
			GameObject go = PoolManager.instance.damageTextPool.GetObject();
			go.transform.position = newPos;
			go.GetComponent<DamageDone>().Init(damage);
			// Schedules the pooled object's return after DAMAGE_LIFE_TIME, the same 1 second
			// DamageDone starts with.
			PoolManager.instance.ReturnToPool(PoolManager.instance.damageTextPool, go, DAMAGE_LIFE_TIME);
		}
	}
	
	public void DestroyAllDamages()
	{
		int length = transform.childCount;
		
		for (int iChild = 0; iChild < length; iChild++)
		{
			PoolManager.instance.damageTextPool.ReturnObject(transform.GetChild(iChild).gameObject);
		}
	}
}
