/*
 * A clickable sprite button that swaps its normal and pressed children while held and opens the
 * skin menu on release. Start records it as the static instance and then deactivates it, so it
 * stays hidden until something else shows it.
 */
using UnityEngine;

public class SkinMenuButton : MonoBehaviour {

	private static SkinMenuButton m_instance = null;

	private GameObject m_normalSprite;
	private GameObject m_pressedSprite;
	private bool m_ignoreClick = false;

	void Start () 
	{
		m_normalSprite = transform.Find ("normal").gameObject;
		m_pressedSprite = transform.Find ("pressed").gameObject;

		m_instance = this;

		gameObject.SetActive(false);
	}

	void OnMouseDown()
	{
		// While IgnoreClick(true) is set, both press and release do nothing, so the menu does not
		// open.
		if (m_ignoreClick)
		{
			return;
		}
		m_normalSprite.SetActive(false);
		m_pressedSprite.SetActive(true);
	}
	
	void OnMouseUp()
	{
		if (m_ignoreClick)
		{
			return;
		}
		m_normalSprite.SetActive(true);
		m_pressedSprite.SetActive(false);

		SkinMenu.instance.Show();
	}

	public static SkinMenuButton instance { get {return m_instance;} }

	public void IgnoreClick(bool _val)
	{
		m_ignoreClick = _val;
	}
}
