/*
 * Moves a blood splash under the DecalManager object and destroys it as soon as its child particle
 * system has stopped.
 */
using UnityEngine;

public class BloodSplash : MonoBehaviour
{
	ParticleSystem m_particles;

	/// <summary>
	/// Only the first splash to start looks up DecalManager; the result is cached in these statics
	/// for all later splashes.
	/// </summary>
	static bool _isInitedParentTransform = false;
	static Transform _decaleManagerTransfom = null;
	
	void Start ()
	{
		if (_isInitedParentTransform == false)
		{
			_decaleManagerTransfom = GameObject.Find("DecalManager").gameObject.transform;
			_isInitedParentTransform = true;
		}
		
		m_particles = transform.Find("particles").GetComponent<ParticleSystem>();

		transform.parent = _decaleManagerTransfom;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_particles.isStopped == true)
		{
			Destroy(gameObject);
		}
	}

}
