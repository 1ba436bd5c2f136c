/*
 * Screen starts four coroutines that each wait first and then render camera 1, clear this object's
 * children, render camera 2 and render camera 1 again. Every render turns its camera on just for
 * the manual Render call.
 */
using UnityEngine;
using System.Collections;

public class combiner2 : MonoBehaviour
{
	[SerializeField]
	private Camera m_camera1;
	[SerializeField]
	private Camera m_camera2;

	void Start ()
	{
	}
	
	void Update ()
	{
	}

	void Screen()
	{
		StartCoroutine(RenderCamera1());
		StartCoroutine(DestroySprites());
		StartCoroutine(RenderCamera2());
		StartCoroutine(RenderCamera1());

		
	}

	System.Collections.IEnumerator RenderCamera1()
	{
		yield return new WaitForSeconds(0f);
		m_camera1.enabled = true;
		m_camera1.Render();
		m_camera1.enabled = false;
	}

	System.Collections.IEnumerator RenderCamera2()
	{
		yield return new WaitForSeconds(0f);
		m_camera2.enabled = true;
		m_camera2.Render();
		m_camera2.enabled = false;
	}

	System.Collections.IEnumerator HideCameras()
	{
		yield return new WaitForSeconds(3f);
		m_camera1.enabled = false;
		m_camera2.enabled = false;
	}

	System.Collections.IEnumerator DestroySprites()
	{
		yield return new WaitForSeconds(0f);
		// Destroy takes effect only at the end of the frame, so the child count does not shrink
		// during the loop.
		for (int i=0;i<transform.childCount;i++)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
	}
}
