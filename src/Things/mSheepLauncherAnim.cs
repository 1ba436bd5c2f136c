/*
 * Forwards CreateSheep to the SheepLauncher on the parent object, which is found in Start.
 */
using UnityEngine;

public class mSheepLauncherAnim : MonoBehaviour 
{
	SheepLauncher m_launcher;

	void Start()
	{
		m_launcher = transform.parent.GetComponent<SheepLauncher>();
	}

	public void CreateSheep()
	{
		m_launcher.CreateSheep();
	}
}
