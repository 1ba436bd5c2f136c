/*
 * Spinning axe weapon. Start sets its angular velocity, touching a player part runs Shot, and once
 * ammo reaches zero it enters state 6 and deactivates itself.
 */
using UnityEngine;

public class Axe : BaseWeapon {

	[Space(20)]
	public float m_angularVelocity;
	private Rigidbody2D m_rigidbody;

	protected override void Start () {
		base.Start ();
		m_rigidbody = gameObject.GetComponent<Rigidbody2D> ();
		m_rigidbody.angularVelocity = m_angularVelocity;
	}
	
	protected override void FixedUpdate () {
		base.FixedUpdate();
	}

	protected void OnShot () {
		if (m_ammo <= 0) {
			ChangeState (6);
			gameObject.SetActive (false);
		}
	}

	protected override void Attack (RagdollPart _part, float distance) {
		Shot (_part, distance, true);
		OnShot ();
	}

	protected override void HideWeapon () {
	}

	void OnCollisionEnter2D (Collision2D _collistion) {
		// Once the axe has run out (state 6), collisions are ignored.
		if (m_state == 6) {
			return;
		}
		if (_collistion.gameObject.tag == "Player") {
			Attack (_collistion.gameObject.GetComponent<RagdollPart>(), 0);
		}
	}
}
