/*
 * Fades one ray sprite toward the alpha recorded in Start while m_show is set, and back to zero
 * otherwise.
 */
using UnityEngine;

public class CupcakeRay : MonoBehaviour
{
	private float					m_initialAlpha;
	private SpriteRenderer			m_img;
	public	bool					m_show;
	void Start ()
	{
		m_img = GetComponent<SpriteRenderer>();
		m_initialAlpha = m_img.color.a;
		m_img.color = new Color(1f, 1f, 1f, 0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
        float alpha = 0f;
        // Each frame closes part of the gap, at rate 2 fading in and 10 fading out; a gap of 0.5
        // at 60 fps rises by about 0.017.
        if (m_show)
            alpha = (m_initialAlpha - m_img.color.a) * Time.deltaTime * 2;
        else
            alpha = (0 - m_img.color.a) * Time.deltaTime * 10;
		m_img.color = new Color(1f, 1f, 1f, m_img.color.a + alpha);
	}
}
