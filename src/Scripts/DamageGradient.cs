/*
 * Fires the Animator's "blink" trigger on request; Start must have cached the Animator before
 * Blink is called.
 */
using UnityEngine;

public class DamageGradient : MonoBehaviour {

	private Animator m_anim;
	
	// Use this for initialization
	void Start () {
		m_anim = GetComponent<Animator>();
	}
	
	public void Blink()
	{
		m_anim.SetTrigger("blink");
	}
}
