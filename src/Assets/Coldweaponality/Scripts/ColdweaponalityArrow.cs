/*
 * Holds one arrow prompt: the arrow key it expects, read from the sprite's z rotation in Start,
 * whether it was pressed and judged correct, and the Animator "state" that Ok sets to 1 and NotOk
 * to 2.
 */
using UnityEngine;
public class ColdweaponalityArrow : MonoBehaviour
{
	public enum Direction
	{
		UP, // 0
		DOWN, // 1
		LEFT, // 2
		RIGHT //3
	};
	private KeyCode								m_dir;
	private	bool								m_pressed = false;
	private bool								m_isCorrect = false;
	private Animator							m_anim;
	void Start ()
	{
		FindDirection();
		m_anim = GetComponent<Animator>();
	}
	private void FindDirection ()
	{
		// Rounding before the modulo maps 359.6 to 360 and then to 0, giving RightArrow; an angle
		// that is not a multiple of 90 leaves m_dir at its default, KeyCode.None.
		int z = Mathf.RoundToInt(transform.eulerAngles.z) % 360;
		if (z == 0)
			m_dir = KeyCode.RightArrow;
		else if (z == 90)
			m_dir = KeyCode.UpArrow;
		else if (z == 180)
			m_dir = KeyCode.LeftArrow;
		else if (z == 270)
			m_dir = KeyCode.DownArrow;
	}

	void Update ()
	{
		
	}
	public void SetPressed()
	{
		m_pressed = true;
	}
	public bool pressed
	{
		get {return (m_pressed);}
	}
	public bool isCorrect
	{
		get {return (m_isCorrect);}
		set	{m_isCorrect = value;}
	}
	public KeyCode direction
	{
		get { return (m_dir); }
	}
	public void Ok()
	{
		m_anim.SetInteger("state", 1);
	}
	public void NotOk()
	{
		m_anim.SetInteger("state", 2);
	}
}
