/*
 * Holds the game's pools, survives scene loads, and is published by Awake as instance.
 * ReturnToPool gives an object back at once, or with a positive delay from a coroutine after that
 * many seconds. ResetAllPools cancels the pending returns, then takes back the handed-out objects
 * of each Pool that FindObjectsOfType finds.
 */
using System.Collections;
using UnityEngine;

// the pools of the effects, decals and damage numbers (each Pool sits on the object its copies belong to)
public class PoolManager : MonoBehaviour {

	static PoolManager m_instance = null;

	public Pool damageTextPool;
	public Pool bloodDecalPool;
	public Pool axeBloodDecalPool;
	public Pool explosionDecalPool;
	public Pool bloodParticlesPool;
	public Pool sparkParticlesPool;
	public Pool mineCenterExplosionPool;
	public Pool mineWallExplosionPool;
	public Pool rocketBulletExplosionPool;
	public Pool rocketBulletExplosionFatalityPool;
	public Pool rocketBig360Pool;
	public Pool rocketBig180Pool;
	public Pool granatometBulletExplosionPool;
	public Pool teslaHitPool;
	public Pool sheepExplotionPool;
	public Pool fishExplotionPool;

	public static PoolManager instance {
		get {
			return m_instance;
		}
	}

	void Awake() {
		m_instance = this;
	}

	void Start() {
		DontDestroyOnLoad(gameObject);
	}

	public void ReturnToPool(Pool pool, GameObject go, float delay)
	{
		if (delay > 0f) {
			StartCoroutine(ReturnToPoolAfter(pool, go, delay));
		} else {
			pool.ReturnObject(go);
		}
	}

	IEnumerator ReturnToPoolAfter(Pool pool, GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		pool.ReturnObject(go);
	}

	public void ResetAllPools()
	{
		// Without this, a pending delayed return could take back an object that was handed out
		// again after the reset.
		StopAllCoroutines();

		foreach (Pool pool in FindObjectsOfType<Pool>()) {
			pool.ResetAllPool();
		}
	}
}
