using UnityEngine;

public class AcidAttackTriger : MonoBehaviour {

	private bool m_needAttack = false;
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void Reset () {
		m_needAttack = false;
	}

	/// <summary>
	/// Private, so this can only be reached by name; the flag stays set until Reset.
	/// </summary>
	void Attack () {
		m_needAttack = true;
	}

	public bool NeedAttack () {
		return m_needAttack;
	}
}
