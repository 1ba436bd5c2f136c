/*
 * Spins the ray group at 10 degrees per second and switches every child CupcakeRay's fade at once;
 * Start collects them and fades them in.
 */
using System.Collections.Generic;
using UnityEngine;

public class CupcakeRays : MonoBehaviour
{
    private List<CupcakeRay> m_rays = new List<CupcakeRay>();
	void Start ()
	{
		m_rays = new List<CupcakeRay>(GetComponentsInChildren<CupcakeRay>());
		Show(true);
	}
	
	void Update ()
	{
		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + Time.deltaTime*10f );
	}
	public void	Show(bool flag)
	{
		foreach (CupcakeRay ray in m_rays)
		{
			ray.m_show = flag;
		}
	}
}
