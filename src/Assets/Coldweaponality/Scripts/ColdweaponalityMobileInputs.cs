/*
 * On-screen arrow buttons for mobile. Init activates the object, stores the target and sets the
 * Animator's "visible" flag. Each Input method forwards its arrow key to UpdateInput, so Init must
 * run before any button is pressed.
 */
using UnityEngine;

public class ColdweaponalityMobileInputs : MonoBehaviour
{
	 private Coldweaponality	m_fatality;	
	void Start()
	{
		
	}
	public void Init(Coldweaponality fatality)
	{
		gameObject.SetActive(true);
		m_fatality = fatality; 
		GetComponent<Animator>().SetBool("visible", true);
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	public void InputLeft()
	{
		m_fatality.UpdateInput(KeyCode.LeftArrow,true);
	}
	public void InputRight()
	{
		m_fatality.UpdateInput(KeyCode.RightArrow,true);
	}
	public void InputUp()
	{
		m_fatality.UpdateInput(KeyCode.UpArrow,true);
	}
	public void InputDown()
	{
		m_fatality.UpdateInput(KeyCode.DownArrow, true);
	}

	public void HideNow()
	{
		gameObject.SetActive(false);
	}
}
