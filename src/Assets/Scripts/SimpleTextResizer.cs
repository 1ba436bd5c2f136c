/*
 * Sets this RectTransform's height to lineHeight times the text's line count, keeping its current
 * width.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleTextResizer : MonoBehaviour
{
	public Text m_text;
	
	private RectTransform m_transform;

	public float lineHeight = 45.0f;

	void Start ()
	{
		UpdateSize ();
	}

	public void UpdateSize ()
	{		
		m_transform = GetComponent<RectTransform>();

		if ( m_text != null )
		{		
			int nLines = 0;
			string s = m_text.text;
			for ( int i=0; i<s.Length; ++i )
			{
				if ( s[i] == '\n' ) nLines++;
			}

			// Counts one line per newline plus one for the last line. "ab\ncd" gives 2 lines and a
			// height of 90; a one-character or empty text gives 0.
			if ( s.Length > 1 )
				nLines ++;

			m_transform.sizeDelta = new Vector2( m_transform.rect.size.x, lineHeight * nLines);	
		}
	}

	void Update () 
	{

	}
}
