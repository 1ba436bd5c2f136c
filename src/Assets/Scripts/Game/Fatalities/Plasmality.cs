/*
 * Runs a plasma fatality. Start spins the middle segment in place as a kinematic body, centers
 * this object on it, plays the explosion sound and starts BreakRagdoll. After 2 seconds the
 * segment is released, the ragdoll breaks and the three segments get impulses. The text and name
 * follow 1.5 seconds later. SetWeapon has to be called before Start, because Start reads m_weapon.
 */
using UnityEngine;
using System.Collections;

public class Plasmality : MonoBehaviour 
{
    private AudioSource _audioSource;
	
	[SerializeField]
	private GameObject m_text;
	private Ragdoll m_ragdoll;
	private RagdollPart m_body0;
	private RagdollPart m_body1;
	private RagdollPart m_body2;
	private GameObject m_weapon;

	void Start()
	{
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
		m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
		m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
		m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

		m_body1.rigidbody.velocity = Vector2.zero;
		// The int overload gives 2000 to 2999 degrees per second; a kinematic body keeps that spin
		// with no gravity or collisions slowing it.
		m_body1.rigidbody.angularVelocity = Random.Range(2000, 3000);
		m_body1.rigidbody.isKinematic = true;
		transform.position = m_body1.rigidbody.position;

		StartCoroutine( BreakRagdoll() );

        Vector3 dist = transform.position - m_weapon.transform.Find("cannon_weapon").Find("gun_ray").position;

        _audioSource = GetComponent<AudioSource>();

        FatalitySound.PlayFatalitySound(FatalitySoundType.PLASMALITY_EXPLOSION, _audioSource, 1, true, 1);
	}

    public void SetWeapon(GameObject _weapon)
    {
        m_weapon = _weapon;
        // Moves the weapon and all its descendants onto the "fatality" layer.
        BaseWeapon.SetLayerRecursively(_weapon, "fatality");
    }

	IEnumerator BreakRagdoll()
	{
		yield return new WaitForSeconds(2f);

		m_body1.rigidbody.isKinematic = false;

		m_ragdoll.BreakApart();

		float speed = 0.5f;

		Vector3 dist = m_body0.GetPosition() - transform.position;
		dist.Normalize();
		// body0 and body2 fly straight away from the effect's center with strength 0.5.
		m_body0.SetImpuls(dist * speed);

		dist = m_body1.GetPosition() - transform.position;
		dist.Normalize();
		// body1 gets a random push with each component between 0.25 and 0.75, so it always heads
		// up and to the right.
		m_body1.SetImpuls(new Vector2(Random.Range(0.5f, 1.5f), Random.Range(0.5f, 1.5f)) * speed);

		dist = m_body2.GetPosition() - transform.position;
		dist.Normalize();
		m_body2.SetImpuls(dist * speed);

		yield return new WaitForSeconds(1.5f);
		CreateText();

	}

	void CreateText()
	{
		GameObject text = Instantiate(m_text) as GameObject;
		text.transform.position = Vector3.zero;
        FatalitySound.PlayFatalitySound(FatalitySoundType.PLASMALITY_SHOW, null, 1, true, 1);

		FatalityName.instance.PlayFatalityName(6);
	}

	void OnDestroy()
	{
		// Stops BreakRagdoll if the effect is destroyed early, so no impulses or text come after
		// it is gone.
		StopAllCoroutines();
	}
}
