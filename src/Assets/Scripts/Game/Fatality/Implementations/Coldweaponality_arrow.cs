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
		if( transform.eulerAngles.z == 0 )
		{
			m_dir = KeyCode.RightArrow;
		}
		else if( transform.eulerAngles.z == 90 )
		{
			m_dir = KeyCode.UpArrow;
		}
		else if( transform.eulerAngles.z == 180 )
		{
			m_dir = KeyCode.LeftArrow;
		}
		else if( transform.eulerAngles.z == 270 )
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
