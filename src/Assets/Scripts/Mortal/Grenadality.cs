/*
 * Stages a mine fatality through chained coroutines. Start freezes the ragdoll's main body on x,
 * places this object above it at y = 4, fades the black front cover out and, one second later,
 * opens the doors. CreateMines then fills m_arrMines, and Explosion drains that list from the
 * front. Explosion detonates each mine, breaks the ragdoll apart once half or fewer remain, and
 * after the last one starts the grave and text sequences. Game speed is lowered during the break
 * and set back to 1 half a second after the final mine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenadality : MonoBehaviour
{
	[SerializeField] private SpriteRenderer		m_blackSpriteBack;
	[SerializeField] private SpriteRenderer		m_blackSpriteFront;
	[SerializeField] private int				m_mineCount = 10;
	[SerializeField] private GameObject			m_mine;
	[SerializeField] private GameObject			m_explosion;
	[SerializeField] private GameObject         m_text;

	private Ragdoll								m_ragdoll;
	private GameObject							m_mainBody;
	private SpriteRenderer						m_blackFront;
	private Animator							m_animator;
	/// <summary>
	/// Filled by CreateMines in spawn order and emptied front-first by Explosion; its count drives
	/// both the ragdoll break and the ending.
	/// </summary>
	private List<GameObject>					m_arrMines = new List<GameObject>();

	private AudioSource                         _audioSource;
	/// <summary>
	/// Latch so the rush sound coroutine is started once.
	/// </summary>
	private bool                                _startRushSound;
	/// <summary>
	/// Latch so only the first detonation plays the explosion sound.
	/// </summary>
	private bool                                _startExplosionSound;

    void Start()
    {
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        m_mainBody = m_ragdoll.mainBody.gameObject;

		m_blackFront = transform.Find("minality_animation").Find("blackFront").gameObject.GetComponent<SpriteRenderer>();
		m_animator = transform.Find("minality_animation").gameObject.GetComponent<Animator>();

		// Only x is frozen, so the body can still move vertically and rotate under physics.
		m_mainBody.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
		transform.position = new Vector3(m_mainBody.transform.position.x, 4, 0);

		StartCoroutine(Show());
		StartCoroutine(OpenDoors());

        _audioSource = GetComponent<AudioSource>();
	}


	private IEnumerator Show()
	{
		// Alpha drops by 0.1 per frame, so from full alpha the cover is gone after about ten
		// frames.
		while (m_blackFront.color.a > 0)
		{
			Color color = m_blackFront.color;
			color.a -= 0.1f;
			m_blackFront.color = color;
			yield return null;
		}
	}

	private IEnumerator OpenDoors()
	{
		yield return new WaitForSeconds(1);
		m_animator.SetTrigger("open");
		StartCoroutine(CreateMines());
        FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_DOOR_OPEN, _audioSource, 1, true, 1);
    }

	private IEnumerator CreateMines()
	{
		yield return new WaitForSeconds(1f);
        if (_startRushSound == false)
        {
            _startRushSound = true;
            StartCoroutine(StarstSoundRush());
        }
        
		// With the default count of 10 this takes about half a second, one mine per 0.05 s wait.
		for (int i = 0; i < m_mineCount; i++)
		{
			GameObject mine = GameObject.Instantiate(m_mine);
			Vector3 pos = transform.position;
			// The float overload puts x anywhere within one unit on either side of this object,
			// and y sits 0.7 above it.
			pos.x = Random.Range(pos.x - 1, pos.x + 1);
			pos.y += 0.7f;
			mine.transform.position = pos;
            // The integer overload of Random.Range is used, so the angle is a whole number from 0
            // to 359.
            mine.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            m_arrMines.Add(mine);
			yield return new WaitForSeconds(0.05f);
		}

		m_blackSpriteBack.sortingLayerName = "Weapons1Back";
		m_blackSpriteFront.sortingLayerName = "Weapons1Back";

		StartCoroutine(Explosion());
	}


    IEnumerator StarstSoundRush()
    {
        yield return new WaitForSeconds(0.7f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_RASH, _audioSource, 1, true, 1);
    }


	IEnumerator Explosion()
	{
		yield return new WaitForSeconds(2);

		// Index 0 is always taken, so mines detonate in the order they were spawned, 0.01 s apart.
		while(m_arrMines.Count > 0)
		{
            if (_startExplosionSound == false)
            {
                FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_EXPLOSION, _audioSource, 1, true, 1);
                _startExplosionSound = true;
            }
			GameObject explosion = GameObject.Instantiate(m_explosion);
			explosion.transform.position = m_arrMines[0].transform.position;
			ChangeMineExplosionLayer(explosion);
            Destroy(m_arrMines[0]);
			m_arrMines.RemoveAt(0);

			// Integer half: with 10 mines this first holds after the fifth detonation (5 left),
			// and with 7 mines it holds at 3 left. It is checked again on every later pass while
			// the main body stays active.
			if (m_arrMines.Count <= m_mineCount/2 && m_mainBody.activeSelf == true)
			{
				m_ragdoll.BreakApart();
				Game.instance.SetSpeed(0.25f);

				// Part type 6 has its constraints cleared before its impulse is applied; parts 7
				// and 8 are pushed the opposite way on x.
				m_ragdoll.GetPartByType(6).rigidbody.constraints = RigidbodyConstraints2D.None;
				m_ragdoll.GetPartByType(6).rigidbody.AddForce(new Vector2(-0.1f, 0.2f), ForceMode2D.Impulse);
				m_ragdoll.GetPartByType(7).rigidbody.AddForce(new Vector2(.1f, 0.2f), ForceMode2D.Impulse);
				m_ragdoll.GetPartByType(8).rigidbody.AddForce(new Vector2(.1f, 0.2f), ForceMode2D.Impulse);
			}

			// Runs on the pass that removed the last mine, before the loop ends.
			if (m_arrMines.Count == 0)
			{
				StartCoroutine(RIP());
                StartCoroutine(CreateText());

            }

			yield return new WaitForSeconds(0.01f);
		}
        yield return new WaitForSeconds(.5f);
        Game.instance.SetSpeed(1);
	}

	/// <summary>
	/// Half a second after the last mine, plays the dead animation and then hands off to
	/// ExplosionGrave one second later.
	/// </summary>
	IEnumerator RIP()
	{
		yield return new WaitForSeconds(0.5f);
		m_animator.SetTrigger("dead");
        FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_GRAVE_SHOW, _audioSource, 1, true, 1);
		StartCoroutine(ExplosionGrave());
	}

	IEnumerator ExplosionGrave()
	{
		yield return new WaitForSeconds(1f);

		GameObject explosion = GameObject.Instantiate(m_explosion);
		// The explosion is placed on the grave sprite, which is then hidden.
		explosion.transform.position = transform.Find("minality_animation").Find("minality_rip").gameObject.transform.position;
		transform.Find("minality_animation").Find("minality_rip").gameObject.SetActive(false);

        FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_GRAVE_EXPLOSION, _audioSource, 1, true, 1);
	}


    IEnumerator CreateText()
    {
        // Three seconds after the last mine, so the text follows the grave explosion, which comes
        // at about 1.5 s.
        yield return new WaitForSeconds(3f);
        GameObject text = GameObject.Instantiate(m_text);
        text.transform.position = new Vector3(0, 0, 0);
        FatalitySound.PlayFatalitySound(FatalitySoundType.GRENADALITY_SHOW_TEXT, _audioSource, 1, true, 1);
        FatalityName.instance.PlayFatalityName(30);
    }


	/// <summary>
	/// Recursively puts the object and every descendant on the fatality layer, depth first.
	/// </summary>
	private void ChangeMineExplosionLayer(GameObject _obj)
	{
		_obj.layer = LayerMask.NameToLayer("fatality");

		for (int i = 0; i < _obj.transform.childCount; i++)
		{
			GameObject child = _obj.transform.GetChild(i).gameObject;
			ChangeMineExplosionLayer(child);
		}
	}
}
