/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class SpearCenterSensor : MonoBehaviour
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
