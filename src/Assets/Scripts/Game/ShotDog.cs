/*
 * CheckHideCenso turns on the child named censo.
 */
using UnityEngine;

public class ShotDog : MonoBehaviour
{

	void Start()
	{
		
	}
	
	void Update()
	{
		
	}

	public void CheckHideCenso()
	{
		transform.Find("censo").gameObject.SetActive(true);
	}
}
