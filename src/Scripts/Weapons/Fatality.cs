/*
 * Runs the fatality laser on the game's ragdoll. Start places and rotates the effect on the side
 * that the death ray's placement gives, then starts four coroutines that share fields. One pushes
 * body parts 6, 7 and 8 until m_stopImpulse is set. One stretches the laser toward m_targetScale
 * while burning those parts. One briefly slows game speed. The last breaks the ragdoll apart after
 * 2 seconds and ends the push. Sound moves from the show, start and idle cues to the text cue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fatality : MonoBehaviour
{
	[SerializeField]
	private GameObject m_text;

	private Game m_game;

	private Ragdoll m_ragdoll;

	private bool m_stopImpulse;

	private RagdollPart m_body0;

	private RagdollPart m_body1;

	private RagdollPart m_body2;

	/// <summary>
	/// Size of the per-frame push; Start turns it into m_impulseVector along the beam direction.
	/// </summary>
	private float m_impulse = 0.2f;

	private Vector2 m_impulseVector = default(Vector2);

	/// <summary>
	/// Target y scale of the laser: 1 for a vertical beam, 2.3 for a horizontal one.
	/// </summary>
	private float m_targetScale;

	private GameObject m_laser;

	private GameObject m_endLaser;

	private GameObject m_endLaserInLaser;

	protected AudioSource _audioSource;

	private void Start()
	{
		this.m_game = GameObject.Find("Game").GetComponent<Game>();
		this.m_ragdoll = this.m_game.GetRagdoll();
		this.m_body0 = this.m_ragdoll.GetPartByType(6);
		this.m_body1 = this.m_ragdoll.GetPartByType(7);
		this.m_body2 = this.m_ragdoll.GetPartByType(8);
		// Both stay zero for a placement outside 1 to 4, which leaves the effect at the origin and
		// the push vector zero.
		Vector3 v = new Vector3();
		Vector3 euler = new Vector3();
		this._audioSource = base.gameObject.GetComponent<AudioSource>();
		FatalitySound.PlayFatalitySound(FatalitySoundType.FATALITY_SHOW, this._audioSource, 1f, false, 1f);
		this.m_laser = base.transform.Find("fatality_animation").Find("laser").gameObject;
		this.m_laser.transform.localScale = new Vector3(1f, 0f, 1f);
		this.m_endLaser = base.transform.Find("fatality_animation").Find("laser_end").gameObject;
		this.m_endLaser.SetActive(false);
		this.m_endLaserInLaser = base.transform.Find("fatality_animation").Find("laser").Find("animation").Find("laser_end1212").gameObject;
		// 1 puts the beam at the top, turned 180 degrees and pushing down. 2 puts it at the right
		// edge pushing left, 3 at the left edge pushing right, and 4 at the bottom pushing up. The
		// middle part is frozen on the axis across the beam so it stays in line with the beam,
		// which is placed at that part's position.
		switch (this.m_ragdoll.deathRay.GetComponent<DeathRay>().GetPlacement())
		{
		case 1:
			v.Set(this.m_ragdoll.GetPartByType(7).transform.position.x, 2.4f, 0f);
			euler.Set(0f, 0f, 180f);
			this.m_impulseVector.Set(0f, -this.m_impulse);
			this.m_body1.rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX;
			this.m_targetScale = 1f;
			this.m_endLaser.transform.localPosition = new Vector3(0f, 7f, 0f);
			break;
		case 2:
			v.Set(7.9f, this.m_ragdoll.GetPartByType(7).transform.position.y, 0f);
			euler.Set(0f, 0f, 90f);
			this.m_impulseVector.Set(-this.m_impulse, 0f);
			this.m_body1.rigidbody.constraints = RigidbodyConstraints2D.FreezePositionY;
			this.m_targetScale = 2.3f;
			this.m_endLaser.transform.localPosition = new Vector3(0f, 17.5f, 0f);
			break;
		case 3:
			v.Set(-7.9f, this.m_ragdoll.GetPartByType(7).transform.position.y, 0f);
			euler.Set(0f, 0f, 270f);
			this.m_impulseVector.Set(this.m_impulse, 0f);
			this.m_body1.rigidbody.constraints = RigidbodyConstraints2D.FreezePositionY;
			this.m_targetScale = 2.3f;
			this.m_endLaser.transform.localPosition = new Vector3(0f, 17.5f, 0f);
			break;
		case 4:
			v.Set(this.m_ragdoll.GetPartByType(7).transform.position.x, -2.9f, 0f);
			this.m_impulseVector.Set(0f, this.m_impulse);
			this.m_body1.rigidbody.constraints = RigidbodyConstraints2D.FreezePositionX;
			this.m_targetScale = 1f;
			this.m_endLaser.transform.localPosition = new Vector3(0f, 7f, 0f);
			break;
		}
		base.transform.position = v;
		base.transform.eulerAngles = euler;
		// Started together. The push and the slowdown begin at 0.2 s, the laser grows from 0.25 s
		// and the break happens at 2 s.
		base.StartCoroutine(this.SetTimeSpeed());
		base.StartCoroutine(this.BreakRagdoll());
		base.StartCoroutine(this.AddImpulseToRagdoll());
		base.StartCoroutine(this.ScaleToTargetSize());
	}

	private IEnumerator AddImpulseToRagdoll()
	{
		yield return new WaitForSeconds(0.2f);
		while (!this.m_stopImpulse)
		{
			this.m_body0.SetImpuls(this.m_impulseVector);
			this.m_body1.SetImpuls(this.m_impulseVector);
			this.m_body2.SetImpuls(this.m_impulseVector);
			// Only part 0's speed is tested, but all three are damped. For example, a speed of 150
			// becomes 100.
			if (this.m_body0.rigidbody.velocity.magnitude > 130f)
			{
				this.m_body0.rigidbody.velocity /= 1.5f;
				this.m_body1.rigidbody.velocity /= 1.5f;
				this.m_body2.rigidbody.velocity /= 1.5f;
			}
			yield return null;
		}
		yield break;
	}

	private IEnumerator BreakRagdoll()
	{
		yield return new WaitForSeconds(2f);
		// The freeze from Start is lifted first so the broken parts can move on both axes.
		this.m_body1.rigidbody.constraints = RigidbodyConstraints2D.None;
		this.m_ragdoll.BreakApart();
		// Integer Range excludes its maximum, so each axis gets -1 or 0.
		this.m_ragdoll.GetPartByType(6).SetImpuls(new Vector2((float)UnityEngine.Random.Range(-1, 1), (float)UnityEngine.Random.Range(-1, 1)));
		this.m_ragdoll.GetPartByType(7).SetImpuls(new Vector2((float)UnityEngine.Random.Range(-1, 1), (float)UnityEngine.Random.Range(-1, 1)));
		this.m_ragdoll.GetPartByType(8).SetImpuls(new Vector2((float)UnityEngine.Random.Range(-1, 1), (float)UnityEngine.Random.Range(-1, 1)));
		// The push loop sees this flag and ends on its next frame.
		this.m_stopImpulse = true;
		base.transform.Find("fatality_animation").Find("laser").Find("animation").gameObject.GetComponent<Animator>().SetTrigger("endAttack");
		base.transform.Find("fatality_animation").Find("laser").Find("Particle System").gameObject.GetComponent<ParticleSystem>().Stop();
		GameObject text = UnityEngine.Object.Instantiate<GameObject>(this.m_text);
		text.transform.position = Vector3.zero;
		FatalitySound.PlayFatalitySound(FatalitySoundType.FATALITY_TEXT, null, 1f, true, 1f);
		FatalityName.instance.PlayFatalityName(25);
		this.m_endLaser.SetActive(false);
		this.m_endLaserInLaser.SetActive(false);
		if (_audioSource != null)
			_audioSource.Stop();
		yield break;
	}

	private IEnumerator SetTimeSpeed()
	{
		FatalitySound.PlayFatalitySound(FatalitySoundType.FATALITY_START, this._audioSource, 1f, false, 1f);
		yield return new WaitForSeconds(0.2f);
		// Quarter speed lasts until ResetTimeSpeed fires after its 0.5 s wait.
		Game.instance.SetSpeed(0.25f);
		FatalitySound.SetIdleSound(this._audioSource, FatalitySoundType.FATALITY_IDLE, 0.8f, false, 0.3f);
		base.StartCoroutine(this.ResetTimeSpeed());
		yield break;
	}

	private IEnumerator ResetTimeSpeed()
	{
		yield return new WaitForSeconds(0.5f);
		Game.instance.SetSpeed(1f);
		// Returns the shared audio source to normal pitch.
		this._audioSource.pitch = 1f;
		yield break;
	}

	private IEnumerator ScaleToTargetSize()
	{
		yield return new WaitForSeconds(0.25f);
		while (this.m_laser.transform.localScale.y < this.m_targetScale)
		{
			// The laser grows 0.03 per frame, so a target of 1 takes about 34 frames and a target
			// of 2.3 about 77.
			this.m_laser.transform.localScale = new Vector3(1f, this.m_laser.transform.localScale.y + 0.03f, 1f);
			// Burning is restarted on the three parts on each frame that the laser grows.
			this.m_body0.StartBurn(-1f);
			this.m_body1.StartBurn(-1f);
			this.m_body2.StartBurn(-1f);
			// On the frame the target is reached, the push size is halved and the laser end is
			// shown.
			if (this.m_laser.transform.localScale.y >= this.m_targetScale)
			{
				this.m_impulse /= 2f;
				this.m_endLaser.SetActive(true);
			}
			yield return null;
		}
		yield break;
	}
}
