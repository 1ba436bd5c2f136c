/*
 * Once the hinge on this rope segment is gone, fades the sprite out over about one second and then
 * destroys the segment.
 */
using UnityEngine;

public class HM_BaloonRopeChecker : MonoBehaviour { 
	private SpriteRenderer m_sprite;
	private bool m_inHide;
	private float m_alpha = 1;

	private void Start(){
		m_sprite = GetComponent<SpriteRenderer>();
	}
	
	private void Update () {
		HingeJoint2D joint = GetComponent<HingeJoint2D>();
		if(joint == null && !m_inHide){
			m_inHide = true;
		}

		if(m_inHide){
			m_sprite.color = new Color(1, 1, 1,  m_alpha);
			// Alpha falls by deltaTime from 1, so the object is removed on the first frame after
			// roughly one second.
			m_alpha -= Time.deltaTime;
		}

		if(m_alpha < 0){
			Destroy(gameObject);
		}
	}
}
