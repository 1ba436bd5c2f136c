/*
 * Shows m_currVal out of m_maxVal as a child "bar" scaled along x from its starting width, and can
 * tint that bar.
 */
using UnityEngine;

public class SimpleProgressor : MonoBehaviour
{
	private SpriteRenderer m_barSprite;

	private Transform m_barTransform;

	private bool m_inited = false;

	public static Color myGreen = new Color(0f, 1f, 0.298f, 1f);
	public static Color myRed = new Color(1f, 0.91f, 0.25f, 1f);

	public int m_currVal;

	public int m_maxVal;

	private float m_originalScaleX = 1.0f;
	
	void Start()
	{
		Init ();
	}
	
	public void Init ()
	{
		// The guard lets a caller run Init before Start, and it captures the starting x scale only
		// once.
		if ( !m_inited )
		{
			m_inited = true;
			
			m_barTransform = transform.Find("bar");			
			m_barSprite =  m_barTransform.GetComponent<SpriteRenderer>();
			m_originalScaleX = m_barTransform.localScale.x;
		}
	}

	private float _oldPercent = -1f;

	public void Update()
	{
		// calc percent
		float prc = m_currVal;
		// Example: 30 of 120 gives 0.25, so the bar's x scale becomes a quarter of the original.
		// The result is then clamped to 0..1.
		prc /= m_maxVal;

		// clamp
		if ( prc<0 ) 
			prc = 0;
		
		if ( prc>1 ) 
			prc = 1; 

		// Skips the transform write when the fraction is unchanged since the last frame.
		if (_oldPercent == prc) {
			return;
		}

		_oldPercent = prc;

		// apply percent
		m_barTransform.localScale = new Vector3(prc*m_originalScaleX, m_barTransform.localScale.y, m_barTransform.localScale.z);
	}

	public void SetActive(bool flag)
	{
		gameObject.SetActive(flag);
	}

	public void SetVals(int curr, int max)
	{
		m_currVal = curr;
		m_maxVal = max;
	}
	
	public void SetBarColorMoreAmmo()
	{
		m_barSprite.color = myRed;
	}

	public void SetGreenBarColor()
	{
		m_barSprite.color = myGreen;
	}
}
