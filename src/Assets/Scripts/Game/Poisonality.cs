/*
 * Poison finisher. A hook lowers onto the ragdoll's main body, lifts it, carries it sideways over
 * a barrel and lets go, and the barrel's trigger then runs the acid effect and the sprite
 * dissolve. Start begins a coroutine chain in which each step starts the next: Show, Grab, Drop
 * (through MoveAxisX, which runs MoveUp first) and FreezAfterDrop. The hook's position lives in
 * m_hookPos, which every move coroutine reads and writes, so the moves run one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Poisonality : MonoBehaviour
{
	[SerializeField] GameObject		m_text;

	Animator		m_barrelAnim;
	Animator		m_hookAnim;
	GameObject		m_barrel;
	GameObject		m_hook;
	Game			m_game;
	HingeJoint2D	hookJoint;
	RagdollPart		m_mainBody;
	ParticleSystem	m_particle;
	bool			m_ragdollInBarrel = false;
	GameObject		m_body0;
	GameObject		m_body1;
	GameObject		m_body2;

	// SOUND
	protected AudioSource	_audioSource;

	[SerializeField] List<Sprite>	m_arrPoisonBody0 = new List<Sprite>();
	[SerializeField] List<Sprite>	m_arrPoisonBody1 = new List<Sprite>();
	[SerializeField] List<Sprite>	m_arrPoisonBody2 = new List<Sprite>();

	/// <summary>
	/// Hook travel per frame, not per second, so how fast the hook moves depends on the frame rate.
	/// </summary>
	float 			m_hookSpeed = 0.1f;
	/// <summary>
	/// The move coroutines change this copy and then write it to the hook's transform.
	/// </summary>
	Vector3 		m_hookPos = Vector3.zero;


	void Start()
	{
		m_game			= GameObject.Find("Game").gameObject.GetComponent<Game>();
		m_barrel		= transform.Find("barrel_poisonality").gameObject;
		m_barrelAnim	= m_barrel.GetComponent<Animator>();
		m_hook			= transform.Find("KRUK_POISONALITY").gameObject;
		m_hookAnim		= m_hook.GetComponent<Animator>();
		_audioSource    = gameObject.GetComponentInChildren<AudioSource>();
		hookJoint 		= m_hook.transform.Find("GameObject").gameObject.GetComponent<HingeJoint2D>();
		m_mainBody		= m_game.GetRagdoll().mainBody;
		m_body0			= m_game.GetRagdoll().GetPartByType(6).gameObject;
		m_body1			= m_game.GetRagdoll().GetPartByType(7).gameObject;
		m_body2			= m_game.GetRagdoll().GetPartByType(8).gameObject;
		// The hook starts straight above the body at height 7 and stays hidden until Show enables
		// it.
		m_hookPos		= m_mainBody.GetPosition();
		m_hookPos.y = 7;
		m_hook.transform.position = m_hookPos;
		m_hook.SetActive(false);
		m_particle = m_barrel.transform.Find("particle").gameObject.GetComponent<ParticleSystem>();
		m_particle.gameObject.SetActive(false);

		FatalitySound.PlayFatalitySound(FatalitySoundType.POISONALITY_SHOW, null, 0.5f, true, 1f);

		StartCoroutine(Show());

		// When the body is near the center (x between -1 and 1), the barrel moves 3 units right,
		// and the trigger box offset moves the same amount so the trigger stays over the barrel.
		if (m_mainBody.GetPosition().x > -1.0f && m_mainBody.GetPosition().x < 1.0f)
		{
			Vector3 barrelPos = m_barrel.transform.position;
			barrelPos.x += 3.0f;
			m_barrel.transform.position = barrelPos;

			Vector3 offset = gameObject.GetComponent<BoxCollider2D>().offset;
			offset.x += 3.0f;
			gameObject.GetComponent<BoxCollider2D>().offset = offset;
		}
	}

	IEnumerator Show ()
	{
		yield return new WaitForSeconds (0.5f);
		m_hook.SetActive(true);
		FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.POISONALITY_MECH, 1f, false, 1f);
		StartCoroutine(Grab());

	}

	IEnumerator MoveDown(Vector3 _targetPos)
	{
		// Lowers until the hook is no more than 0.2 above a point 1.2 over the body; for example,
		// with the hook at 7 and the body at 0 it stops near y 1.4 after about 56 frames.
		while(m_hookPos.y - m_mainBody.GetPosition().y - 1.2f > 0.2f)
		{
			m_hookPos.y -= m_hookSpeed;
			m_hook.transform.position = m_hookPos;
			yield return null;
		}
	}

	IEnumerator Grab()
	{
		yield return StartCoroutine(MoveDown( new Vector3(m_mainBody.GetPosition().x, m_mainBody.GetPosition().y + 1.2f)) );

		m_hookAnim.SetTrigger("grab");
		// The body's position is unfrozen and then every constraint is set, so it stays still
		// until MoveUp hangs it on the hinge.
		m_mainBody.UnfreezPos();
		m_mainBody.rigidbody.constraints =  RigidbodyConstraints2D.FreezeAll;
		_audioSource.Stop();
		FatalitySound.PlayFatalitySound(FatalitySoundType.POISONALITY_TAKE, _audioSource, 1f, false, 1f);
		// Drop and the delayed mech sound run side by side; the 0.7 s idle sound starts while
		// MoveUp is still in its 1 s wait.
		StartCoroutine(Drop());
		StartCoroutine(PlayIdleMech());
	}

	IEnumerator PlayIdleMech()
	{
		yield return new WaitForSeconds(0.7f);
		FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.POISONALITY_MECH, 1f, false, 1f);
	}

	IEnumerator Drop()
	{
		yield return StartCoroutine(MoveAxisX(m_barrel.transform.position));

		m_hookAnim.SetTrigger("drop");
		hookJoint.connectedBody = null;
		// The body is snapped to the barrel's x before it falls, whatever distance the hook
		// overshot or fell short by.
		m_mainBody.transform.position = new Vector3(m_barrel.transform.position.x, m_mainBody.transform.position.y, 0.0f);
		_audioSource.Stop();
		FatalitySound.PlayFatalitySound(FatalitySoundType.POISONALITY_DROP, _audioSource, 1f, false, 1f);
		StartCoroutine(FreezAfterDrop());
	}

	IEnumerator FreezAfterDrop()
	{
		yield return new WaitForSeconds(0.01f);
		// After a very short wait, only x is frozen, so the released body can fall but cannot
		// drift sideways.
		m_mainBody.rigidbody.constraints =  RigidbodyConstraints2D.FreezePositionX;
	}

	IEnumerator MoveUp(Vector3 _targetPos)
	{
		yield return new WaitForSeconds(1.0f);

        // After a 1 s pause the body hangs from the hinge with rotation frozen, then the hook
        // rises until it is at least 0.2 above the target height (1.0 from MoveAxisX).
        hookJoint.connectedBody = m_mainBody.rigidbody;
        m_mainBody.rigidbody.constraints =  RigidbodyConstraints2D.FreezeRotation;

        while(m_hookPos.y - _targetPos.y < 0.2f) 
		{
			m_hookPos.y += m_hookSpeed;
			m_hook.transform.position = m_hookPos;
			yield return null;
		}
	}

	IEnumerator MoveAxisX(Vector3 _targetPos)
	{
		yield return StartCoroutine( MoveUp(new Vector3(m_mainBody.GetPosition().x, 1.0f)) );

		// Going right, the hook stops at least 0.1 past the target x; going left, it stops as soon
		// as it is no more than 0.1 right of it.
		if ( _targetPos.x > m_hookPos.x)
		{
			while(m_hookPos.x - _targetPos.x < 0.1f) 
			{
				m_hookPos.x += m_hookSpeed;
				m_hook.transform.position = m_hookPos;
				yield return null;
			}
		}
		else
		{
			while(m_hookPos.x - _targetPos.x > 0.1f)
			{
				m_hookPos.x -= m_hookSpeed;
				m_hook.transform.position = m_hookPos;
				yield return null;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D _collider)
	{
		// The flag makes the barrel reaction run once; any later contact is ignored.
		if ( m_ragdollInBarrel )
			return;

		// The match is by object name against the main body only; other parts touching the trigger
		// do nothing.
		if (_collider.gameObject.name == m_mainBody.name)
		{
			m_game.GetRagdoll().isInAcidInFatality = true;
			m_ragdollInBarrel = true;
			m_particle.gameObject.SetActive(true);
			m_particle.Play();
			m_barrelAnim.SetTrigger("inPoison");
			// High drag with negative gravity makes the body rise slowly instead of sinking.
			m_mainBody.rigidbody.drag = 15;
			m_mainBody.rigidbody.gravityScale  = -1;
			Instantiate(m_text);

			// The body part animators are turned off so they cannot overwrite the acid sprites
			// that Dissolve assigns.
			m_body0.GetComponent<Animator>().enabled = false;
			m_body1.GetComponent<Animator>().enabled = false;
			m_body2.GetComponent<Animator>().enabled = false;

			FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.POISONALITY_IDLE, 1f, false, 1f);
			FatalitySound.PlayFatalitySound(FatalitySoundType.POISONALITY_SPLASH, _audioSource, 1f, false, 1f);
			StartCoroutine(Dissolve());
		}
	}

	IEnumerator Dissolve()
	{
		yield return new WaitForSeconds(1.0f);
		FatalitySound.PlayFatalitySound(FatalitySoundType.POISONALITY_TEXT, null, 1.0f, true, 1f);
		FatalityName.instance.PlayFatalityName(31);
		// Three acid stages, one second apart, for parts 6, 7 and 8; the number is hidden only at
		// the first stage.
		for(int i = 0; i < 3; ++i)
		{
			if (i == 0) {
				Game.instance.GetRagdoll().HideNumber();
			}

			m_body0.GetComponent<SpriteRenderer>().sprite = SkinManager.instance.skin.GetAcidSprite(6, i);
			m_body1.GetComponent<SpriteRenderer>().sprite = SkinManager.instance.skin.GetAcidSprite(7, i);
			m_body2.GetComponent<SpriteRenderer>().sprite = SkinManager.instance.skin.GetAcidSprite(8, i);
			yield return new WaitForSeconds(1.0f);
		}
	}
}
