/*
 * Wraps a BaseRune child as a rune slot with an animated background and a blue or yellow button.
 * SelectRune passes the id to the rune and sets the background animator's "selected" flag; id 0
 * clears that flag again. Update re-applies the button choice every frame, showing the yellow
 * button only while highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectedRune : MonoBehaviour
{
	private BaseRune 	m_baseRune;
	private Animator 	m_bgAnim;
	private GameObject 	m_blueButton;
	private GameObject 	m_yelowButton;
	private bool		m_highlighted;
		
	void Start()
	{
		m_baseRune = transform.Find("rune").GetComponent<BaseRune>();

		m_bgAnim = transform.Find("bg").GetComponent<Animator>();

		m_blueButton = transform.Find("blue_button").gameObject;

		m_yelowButton = transform.Find("yelow_button").gameObject;

		// Starts with an empty slot and an unselected background.
		SelectRune ( 0 );
	}

	void Update()
	{
		if ( m_highlighted )
		{
			m_blueButton.SetActive( false );

			m_yelowButton.SetActive( true );
		}
		else
		{

			m_blueButton.SetActive( true );

			m_yelowButton.SetActive( false );
		}
	}

	public void SelectRune(int id)
	{
		m_bgAnim.SetBool("selected", true);

		m_baseRune.SelectRune( id );

		// Id 0 means no rune, so DeselectRune resets the flag that was set above.
		if ( id == 0 )
		{
			DeselectRune();
		}
	}

	public void DeselectRune()
	{
		m_baseRune.SelectRune( 0 );

		m_bgAnim.SetBool("selected", false);
	}

	public int GetId()
	{
		return m_baseRune.GetId ();
	}

	public void DisableButton()
	{
		// Only the blue button's interactable state changes; the yellow one is untouched.
		Transform tBedge = transform.Find("blue_button");
		if ( tBedge )
		{		
			Button m_button = tBedge.GetComponent<Button>();
			m_button.interactable = false;
		}
	}

	public void EnableButton()
	{
		Transform tBedge = transform.Find("blue_button");
		if ( tBedge )
		{		
			Button m_button = tBedge.GetComponent<Button>();
			m_button.interactable = true;
		}
	}

	public void SetHighlight(bool flag)
	{
		m_highlighted = flag;
	}
}
