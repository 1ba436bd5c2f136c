/*
 * Shows the rope sprite only while it lies on the lower-x side of rope_pos_checker, comparing both
 * in the weapon's local space so the weapon's rotation doesn't matter.
 */
using UnityEngine;

public class GuillotineRope : MonoBehaviour
{
	private Transform m_ropeCheker;
	private Transform m_weap;
	private SpriteRenderer m_sprt;

	void Start()
	{
		m_sprt = GetComponent<SpriteRenderer>();
		m_weap = transform.parent.parent.parent;
		m_ropeCheker = m_weap.Find("rope_pos_checker");
	}

	private void Update()
	{
		if(m_weap.InverseTransformPoint(transform.position).x < m_weap.InverseTransformPoint(m_ropeCheker.position).x)
        {
			m_sprt.enabled = true;
        }
		else
        {
			m_sprt.enabled = false;
        }
	}
}
