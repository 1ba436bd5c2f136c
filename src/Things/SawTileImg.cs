/*
 * Shows one tile image with a random sprite, tints it green or red by whether it can be placed,
 * and fades its alpha toward a target each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SawTileImg : MonoBehaviour 
{
	public List<Sprite> m_sprites;
	public bool m_right;
	public bool m_left;
	public bool m_up;
	public bool m_down;

	SpriteRenderer m_img;

	bool m_inited = false;
	float m_targetAlhpa = 1;

	void Start()
	{
		Init();
	}

	/// <summary>
	/// Runs once: picks a random sprite and starts at half alpha.
	/// </summary>
	public void Init()
	{
		if( !m_inited )
		{
			m_inited = true;
			m_img = transform.Find("img").GetComponent<SpriteRenderer>();
			int rnd = Random.Range(0, m_sprites.Count);
			m_img.sprite = m_sprites[rnd];
			m_targetAlhpa = 0.5f;
			m_img.color = new Color(m_img.color.r, m_img.color.g, m_img.color.b, m_targetAlhpa);
		}
	}

	/// <summary>
	/// Closes a fraction of ten times deltaTime of the gap each frame and snaps once within 0.01.
	/// For example, alpha 0.5 toward 1 with deltaTime 0.02 becomes 0.6.
	/// </summary>
	public void Update()
	{
		if( m_img.color.a != m_targetAlhpa )
		{
			float delta = m_targetAlhpa - m_img.color.a;
			if( Mathf.Abs(delta) < 0.01f )
			{
				m_img.color = new Color(m_img.color.r, m_img.color.g, m_img.color.b, m_targetAlhpa);
			}
			else
			{
				delta *= (Time.deltaTime * 10);
				m_img.color = new Color(m_img.color.r, m_img.color.g, m_img.color.b, m_img.color.a + delta);
			}
		}
	}

	public void ResetAlpha()
	{
		m_targetAlhpa = 0.5f;
	}

	public void RestoreAlpha(bool instant)
	{
		m_targetAlhpa = 1f;
		if( instant )
		{
			// The instant path also resets the color to white, dropping the tint.
			m_img.color = new Color(1, 1, 1, m_targetAlhpa);
		}
	}

	public void SetCanBePlaced(bool flag)
	{
		m_img = transform.Find("img").GetComponent<SpriteRenderer>();
		Init();
		if( flag )
		{
			m_img.color = new Color(0, 1, 0, m_img.color.a);
		}
		else
		{
			m_img.color = new Color(1, 0, 0, m_img.color.a);
		}
	}

	public void FinalColor()
	{
		m_img.color = new Color(1, 1, 1, 1);
	}
}
