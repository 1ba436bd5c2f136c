/*
 * Runs a bear fatality. Start hides "bear_animation", moves this object to the origin and plays
 * the start sound. MonstralitySensorFloor calls OnFloor, which runs once: it moves the effect
 * under the main body, freezes its X position and starts BreakBody. BreakBody shows the bear after
 * 0.1 seconds and breaks the ragdoll a second later, pushing the segments apart, spawning blood
 * and starting the car sounds. The text and a timed sound sequence follow.
 */
using UnityEngine;
using System.Collections;

public class Monstrality : MonoBehaviour {
	
	[SerializeField]
	private GameObject m_text;
	[SerializeField]
	private GameObject m_blood;
    private GameObject m_bear;
	private RagdollPart m_mainBody;
	private Ragdoll m_ragdoll;
	private bool m_onFloor;

    protected AudioSource _audioSource;    

	void Start ()
	{
		m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();

        m_bear = transform.Find("bear_animation").gameObject;

        // The car sounds play through this source on the bear's "car" child, not through the
        // ragdoll's main source.
        _audioSource = m_bear.transform.Find("car").gameObject.GetComponent<AudioSource>();

        m_bear.SetActive(false);

		transform.position = Vector2.zero;

		m_mainBody = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);

        FatalitySound.PlayFatalitySound(FatalitySoundType.MONSTRALITY_START, m_ragdoll.audioSourceMain, 1, true, 1);
	}

	public void OnFloor()
	{
		// Several body segments can reach the sensor, so only the first call is acted on.
		if (m_onFloor)
		{
			return;
		}

		m_onFloor = true;

		Vector3 pos = m_mainBody.GetPosition();
		// X comes from the main body; Y is a point 0.65 below the parent's origin in the parent's
		// space.
		pos.y = transform.parent.TransformPoint(new Vector2(0f, -0.65f)).y;
		transform.position = pos;

		// Only horizontal motion is frozen, so the body can still move vertically until BreakBody
		// clears the constraint.
		m_mainBody.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX;
		StartCoroutine( BreakBody() );
	}

	IEnumerator BreakBody() 
	{
        yield return new WaitForSeconds(0.1f);

        m_bear.SetActive(true);

        yield return new WaitForSeconds(1f);
		m_mainBody.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
		m_mainBody.gameObject.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;

		Ragdoll ragdoll = m_ragdoll;

		var body0 = ragdoll.GetPartByType(RagdollPart.T_BODY_0);
		var body1 = ragdoll.GetPartByType(RagdollPart.T_BODY_1);
		var body2 = ragdoll.GetPartByType(RagdollPart.T_BODY_2);

		ragdoll.BreakApart();

		// Unit impulses send body0 left, body1 up and body2 right.
		body0.SetImpuls(new Vector2(-1f, 0f));
		body1.SetImpuls(new Vector2(0f, 1f));
		body2.SetImpuls(new Vector2(1f, 0f));

		GameObject blood = Instantiate(m_blood) as GameObject;
		blood.transform.position = m_mainBody.GetPosition();

        FatalitySound.PlayFatalitySound(FatalitySoundType.MONSTRALITY_HIT, ragdoll.audioSourceMain, 1, true, 1);

        FatalitySound.SetIdleSound(_audioSource, FatalitySoundType.MONSTRALITY_CAR_IDLE, 1, false, 1);
        FatalitySound.PlayFatalitySound(FatalitySoundType.MONSTRALITY_CAR_SHOW, _audioSource, 1, false, 1);

        StartCoroutine(CreateText());

        StartCoroutine(PlaySoundAway());
	}

    /// <summary>
    /// The sounds fire 1.2, 4.4 and 6.5 seconds after this starts; the source is stopped last, so
    /// looping sounds end there.
    /// </summary>
    System.Collections.IEnumerator PlaySoundAway()
    {
        yield return new WaitForSeconds(1.2f);

        FatalitySound.PlayFatalitySound(FatalitySoundType.PORTALITY_IDLE_FIRE, _audioSource, 1, false, 1);

        yield return new WaitForSeconds(3.2f);

        FatalitySound.PlayFatalitySound(FatalitySoundType.MONSTRALITY_CAR_AWAY, _audioSource, 1, false, 1);

        yield return new WaitForSeconds(2.1f);

        if(_audioSource != null && _audioSource.isPlaying)
        {
            _audioSource.Stop();
        }
    }
	
	System.Collections.IEnumerator CreateText()
	{
		// The text appears 4.5 seconds after the break, which is 5.6 seconds after OnFloor.
		yield return new WaitForSeconds(4.5f);

		GameObject text = Instantiate(m_text) as GameObject;
		text.transform.position = Vector3.zero;
		FatalitySound.PlayFatalitySound(FatalitySoundType.MONSTRALITY_TEXT, null, 1, true, 1);

		FatalityName.instance.PlayFatalityName(32);
	}
}
