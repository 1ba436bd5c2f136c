/*
 * Hover highlight: MouseOver turns the child Image white and MouseOut turns it back to grey; both
 * need Start to have found the Image first.
 */
using UnityEngine;

public class DestroyerButtonImg : MonoBehaviour {
	
	private UnityEngine.UI.Image m_img;
	
	void Start () {
		m_img = transform.Find("Image").GetComponent<UnityEngine.UI.Image>();
	}

	public void MouseOver()
	{
		m_img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}
	
	public void MouseOut()
	{
		m_img.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1.0f);
	}
}
