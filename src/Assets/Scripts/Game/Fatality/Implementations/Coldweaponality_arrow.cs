/*
 * Holds one prompt arrow's expected key, read once in Start from its z rotation, plus flags set
 * when the arrow is pressed and judged.
 */
using UnityEngine;

public class Coldweaponality_arrow : MonoBehaviour
{
	public enum Direction
	{
		UP,
		DOWN,
		LEFT,
		RIGHT
	};

	private KeyCode m_dir;
	private bool m_pressed;
	private bool m_isCorrect;
	
	// Use this for initialization
	void Start ()
	{
		FindDirection();
	}
	
	void FindDirection()
	{
		// The rotation is rounded and wrapped to 0–359. Only 0, 90, 180 and 270 map to Right, Up,
		// Left and Down; any other angle leaves the default KeyCode.None.
		int angle = Mathf.RoundToInt( transform.eulerAngles.z ) % 360;
		if( angle == 0 )
		{
			m_dir = KeyCode.RightArrow;
		}
		else if( angle == 90 )
		{
			m_dir = KeyCode.UpArrow;
		}
		else if( angle == 180 )
		{
			m_dir = KeyCode.LeftArrow;
		}
		else if( angle == 270 )
		{
			m_dir = KeyCode.DownArrow;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		
	}

	public void SetPressed()
	{
		m_pressed = true;
	}

	public bool pressed
	{
		get { return m_pressed; }
	}

	public bool isCorrect
	{
		get { return m_isCorrect; }
		set { m_isCorrect = value; }
	}

	public KeyCode direction
	{
		get { return m_dir; }
	}
}
