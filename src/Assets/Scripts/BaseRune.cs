/*
 * Shows one of fifteen rune prefabs as a child of this object and remembers its id, along with a
 * button and selection pair that marks the slot as pickable or picked. Init must run first. It
 * hides "fake_img", caches the "Button" and "selection" children when they exist, and leaves the
 * button visible but not interactable. It then spawns the rune for the m_id set in the inspector.
 * SelectRune swaps the shown rune, On, Off, Select and Deselect toggle the button and selection
 * children, and GetId and ForFireGuns report the last choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseRune : MonoBehaviour
{
	/// <summary>
	/// Prefabs for rune ids 1 to 15; id 0 means no rune.
	/// </summary>
	public GameObject rune1;
	public GameObject rune2;
	public GameObject rune3;
	public GameObject rune4;
	public GameObject rune5;
	public GameObject rune6;
	public GameObject rune7;
	public GameObject rune8;
	public GameObject rune9;
	public GameObject rune10;
	public GameObject rune11;
	public GameObject rune12;
	public GameObject rune13;
	public GameObject rune14;
	public GameObject rune15;

	private Button  m_button;
	private GameObject m_myRune;
	private GameObject m_selection;
	public int m_id = 1;
	/// <summary>
	/// True only when SelectRune was last called with id 2; every other id clears it.
	/// </summary>
	private bool ONLY_FOR_FIRE_GUNS = true;

	public void Init()
	{		
		GameObject goWhite = transform.Find("fake_img").gameObject;
		goWhite.SetActive ( false );

		Transform tBedge = transform.Find("Button");
		if ( tBedge )
		{		
			m_button = tBedge.GetComponent<Button>();
			m_selection = transform.Find("selection").gameObject;
			m_selection.SetActive ( false );
			Off ();
		}

		SelectRune ( m_id );
	}

	/// <summary>
	/// Destroys the current rune before spawning the new one, so at most one rune child exists.
	/// m_id is clamped to 0..15, but the switch reads the raw id. So id 0, a negative id or one
	/// above 15 leaves the slot empty; for example, SelectRune(20) stores 15 and spawns nothing.
	/// </summary>
	public void SelectRune(int id)
	{
		m_id = id;
		
		if ( m_id<0 ) m_id = 0;
		
		if ( m_id>15 ) m_id = 15;

		if ( m_myRune )
		{
			Destroy(m_myRune);
		}

		ONLY_FOR_FIRE_GUNS = false;

		// Each case spawns at the world origin with rune1's rotation; the position is replaced
		// below once the rune is parented.
		switch ( id )
		{
		case 1 : m_myRune = (GameObject)GameObject.Instantiate(rune1, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 2 : { ONLY_FOR_FIRE_GUNS = true; m_myRune = (GameObject)GameObject.Instantiate(rune2, new Vector3(0,0,0), rune1.transform.rotation); } break;
		case 3 : m_myRune = (GameObject)GameObject.Instantiate(rune3, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 4 : m_myRune = (GameObject)GameObject.Instantiate(rune4, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 5 : m_myRune = (GameObject)GameObject.Instantiate(rune5, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 6 : m_myRune = (GameObject)GameObject.Instantiate(rune6, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 7 : m_myRune = (GameObject)GameObject.Instantiate(rune7, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 8 : m_myRune = (GameObject)GameObject.Instantiate(rune8, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 9 : m_myRune = (GameObject)GameObject.Instantiate(rune9, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 10 : m_myRune = (GameObject)GameObject.Instantiate(rune10, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 11 : m_myRune = (GameObject)GameObject.Instantiate(rune11, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 12 : m_myRune = (GameObject)GameObject.Instantiate(rune12, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 13 : m_myRune = (GameObject)GameObject.Instantiate(rune13, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 14 : m_myRune = (GameObject)GameObject.Instantiate(rune14, new Vector3(0,0,0), rune1.transform.rotation); break;
		case 15 : m_myRune = (GameObject)GameObject.Instantiate(rune15, new Vector3(0,0,0), rune1.transform.rotation); break;
		}

		// Reparenting and then resetting local scale and position puts the rune at this object's
		// centre at unit scale.
		if ( m_myRune )
		{
			m_myRune.transform.parent = transform;
			m_myRune.transform.localScale =  new Vector3(1,1,1);
			m_myRune.transform.localPosition = new Vector3(0,0,0);
		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Leaves the button alone while the selection marker is showing, so a picked slot is not made
	/// clickable again.
	/// </summary>
	public void On()
	{
		if ( !m_selection.activeSelf )
		{
			m_button.interactable = true;
			
			m_button.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The button stays visible but greyed out.
	/// </summary>
	public void Off()
	{
		m_button.interactable = false;

		m_button.gameObject.SetActive(true);

	}

	/// <summary>
	/// Select and Deselect swap which of the selection marker and the button is shown.
	/// </summary>
	public void Select()
	{
		m_selection.SetActive(true);
		m_button.gameObject.SetActive(false);
	}

	public void Deselect()
	{
		m_selection.SetActive(false);
		m_button.gameObject.SetActive(true);
	}

	public int GetId()
	{
		return m_id;
	}

	public bool ForFireGuns()
	{
		return ONLY_FOR_FIRE_GUNS;
	}
}
