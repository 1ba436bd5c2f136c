/*
 * Trigger logic on a laser's ray child: a Player-tagged collider that enters while the laser is in
 * state 3 becomes the target, and the next Update forces an attack on it and moves the laser to
 * state 2.
 */
using System;
using UnityEngine;

public class MinilaserRay : MonoBehaviour {
	private const int STATE_IN_ATTACK = 2;
	private const int STATE_READY_TO_ATTACK = 3;

	private MiniLaser m_minilaser;
	private bool m_needAttack = false;
	public bool needAttack {
		get {
			return m_needAttack;
		}
	}
	private GameObject m_lastPart;
	private Renderer m_renderer;

	void Start () {
		m_renderer = GetComponent<Renderer>();
		m_renderer.sortingOrder = 3;
		m_renderer.sortingLayerName = "FX";
	}
	
	void Update () {
		// Needs SetLaser to have been called; a dead target is dropped and nothing happens until
		// another part enters.
		if (m_minilaser && m_lastPart) {
			if (m_lastPart.GetComponent<RagdollPart>().isDead) {
				m_lastPart = null;
				return;
			}
			if (m_needAttack) {
				if (m_minilaser.GetState() == STATE_READY_TO_ATTACK) {
					m_minilaser.ForceAttack(m_lastPart.GetComponent<RagdollPart>(), 0);
					m_minilaser.ChangeState(STATE_IN_ATTACK);
					Achievement101.Progress(gameObject);
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D _collision) {
		if (_collision.gameObject.tag == "Player") {
			if (m_minilaser.GetState() == STATE_READY_TO_ATTACK) {
				m_needAttack = true;
				m_lastPart = _collision.gameObject;
			}
		}
	}

	void OnTriggerExit2D(Collider2D _collision) {
		if (_collision.gameObject.tag == "Player") {
			// Leaving only clears the flag, and m_lastPart is kept.
			m_needAttack = false;
		}
	}

	public void SetLaser(MiniLaser laser) {
		m_minilaser = laser;
	}

	public float GetDamage() {
		return m_minilaser.GetDamage();
	}
}
