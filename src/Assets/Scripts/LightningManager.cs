using UnityEngine;
using System.Collections.Generic;

public class LightningManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Lightnings pair in the order they are added; an odd count means the last one awaits a
	/// partner.
	/// </summary>
	private static List<GameObject> m_arrLightnings = new List<GameObject>();

	public static void AddLightnings (GameObject _lightning)
	{
		if(m_arrLightnings.Count % 2 != 0) //last lightning is unpaired
		{
			m_arrLightnings[m_arrLightnings.Count - 1].GetComponent<Tesla>().connectedLightning = _lightning; //last lightning connected to current
			_lightning.GetComponent<Tesla>().connectedLightning = m_arrLightnings[m_arrLightnings.Count - 1]; //current lightning connected to last
			// The second of each pair is made main.
			_lightning.GetComponent<Tesla>().SetAsMain();
		}
		m_arrLightnings.Add(_lightning);
	}

	/// <summary>
	/// Nothing is re-paired, so a removal can change which entry is unpaired.
	/// </summary>
	public static void RemoveLightnings (GameObject _lightning)
	{
		m_arrLightnings.Remove(_lightning);
	}


	public static bool needLightning ()
	{
		if(m_arrLightnings.Count % 2 == 0) //last lightning is paired
			return false;

		return true;
	}

}
