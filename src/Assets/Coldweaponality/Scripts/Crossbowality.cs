/*
 * Runs the crossbow finisher. Start places the crossbow opposite the ragdoll's main body, makes
 * three body parts float and slow down, and plays the show and shoot sounds. Update waits for the
 * bow's AttackEnded flag; each time it fires a bolt it re-aims and schedules another attack until
 * two bolts are out, the second carrying a mine. The bolt sensor calls ConnectWithBody, which
 * hinges each bolt to the main body after a short delay. Once the count reads two, it restores
 * physics, breaks the ragdoll apart with random impulses, spawns the explosion and text, and plays
 * the closing sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crossbowality : MonoBehaviour
{
	protected AudioSource					_audioSource;
    [SerializeField]
    private GameObject          			m_text;
    [SerializeField]
    private GameObject          			m_boom;
    [SerializeField]
    private GameObject          			m_bolt;
    private RagdollPart              		m_mainBody;
    private AttackEnded             		m_attackEnded;
    /// <summary>
    /// Bolts fired so far; reaching 2 stops aiming, arms the second bolt's mine and makes the next
    /// hit run the finish.
    /// </summary>
    private int                     		m_arrowCount = 0;
    /// <summary>
    /// Bolts that have hit the body, kept so their hinges can be released at the finish.
    /// </summary>
    private List<GameObject>     			m_arrArrows = new List<GameObject>();
    /// <summary>
    /// Vector from the main body to the crossbow, normalised in LookAtRagdoll; bolts are pushed
    /// along its negative.
    /// </summary>
    private Vector3							m_direction = Vector3.zero;
    private RagdollPart      				m_body0;
    private RagdollPart      				m_body1;
    private RagdollPart      				m_body2;
    private Ragdoll 						m_ragdoll;
    void        Start()
    {
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        m_mainBody = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);

        // The crossbow spawns 10 units from the centre, on the side opposite the body.
        if (m_mainBody.GetPosition().x < 0)
        {
            transform.position = new Vector3(10, 0);
        }
        else
        {
            transform.position = new Vector3(-10, 0);
            transform.eulerAngles = new Vector3(0, 0, -90);
        }
        m_attackEnded = transform.Find("crossbow_bow").GetComponent<AttackEnded>();
        LookAtRagdoll(m_mainBody.gameObject);
        m_body0 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = m_ragdoll.GetPartByType(RagdollPart.T_BODY_2);

        // Zero gravity, a third of the speed, and drag and angular drag of 3 leave the torso
        // hanging almost still; the finishing hit restores gravity 1 and drag 0.
        m_body0.rigidbody.gravityScale = 0f;
        m_body1.rigidbody.gravityScale = 0f;
        m_body2.rigidbody.gravityScale = 0f;

        m_body0.rigidbody.velocity = m_body0.rigidbody.velocity / 3f;
        m_body1.rigidbody.velocity = m_body1.rigidbody.velocity / 3f;
        m_body2.rigidbody.velocity = m_body2.rigidbody.velocity / 3f;

        m_body0.rigidbody.drag = 3;
        m_body1.rigidbody.drag = 3;
        m_body2.rigidbody.drag = 3;

        m_body0.rigidbody.angularDrag = 3;
        m_body1.rigidbody.angularDrag = 3;
        m_body2.rigidbody.angularDrag = 3;
		_audioSource = gameObject.GetComponent<AudioSource>();
		// The first shot's sound follows 0.7 s after the show sound; later shots get theirs in
		// Attack.
		StartCoroutine(FirstShootPlay());
		FatalitySound.PlayFatalitySound(FatalitySoundType.CROSSBOWALITY_SHOW, _audioSource);
    }
	IEnumerator FirstShootPlay()
	{
		yield return new WaitForSeconds(0.7f);
		FatalitySound.PlayFatalitySound(FatalitySoundType.CROSSBOWALITY_SHOOT, _audioSource);
	}

    void        Update()
    {
        // IsEnded reports a finished shot, and Reset clears it so each shot is handled once;
        // between shots, while fewer than two are out, the crossbow keeps turning toward the body.
        if (m_attackEnded.IsEnded())
        {
            m_arrowCount++;
            m_attackEnded.Reset();
            CreateBolt();
            StartCoroutine(ShowMine(true));
            // At count 1 the bow re-aims and Attack fires again after 1 s; from count 2 no Attack
            // starts, so the bow stops after two bolts.
            if (m_arrowCount < 2)
            {
                LookAtRagdoll(m_mainBody.gameObject);
                StartCoroutine(Attack());
            }
            if (m_arrowCount == 2)
                StartCoroutine(ShowMine(false));
        }
        else if (m_arrowCount < 2)
            LookAtRagdoll(m_mainBody.gameObject);
    }

    IEnumerator   ShowMine(bool _val)
    {
        yield return new WaitForSeconds(0.03f);
        transform.Find("crossbow_bow").Find("GameObject (10)").Find("mine").gameObject.SetActive(_val);
    }

    IEnumerator   Attack()
    {
        yield return new WaitForSeconds(1f);
		Debug.Log("_audioSource " + _audioSource);
		FatalitySound.PlayFatalitySound(FatalitySoundType.CROSSBOWALITY_SHOOT, _audioSource);
        transform.Find("crossbow_bow").gameObject.GetComponent<Animator>().SetTrigger("attack");
    }

    void    LookAtRagdoll(GameObject _body)
    {
        // Example: crossbow at (10,0) and body at (0,0) give direction (1,0) and angle 0, so z
        // becomes 90, which turns the local up axis to (-1,0), toward the body.
        m_direction = (gameObject.transform.position - _body.transform.position);
        m_direction.Normalize();
        float rotateAngle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg;
        gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, rotateAngle + 90);
    }

    void    CreateBolt()
    {
        GameObject bolt = Instantiate(m_bolt);
        // The spawn point is 2.6 units along local up, which LookAtRagdoll points at the body; a
        // force of 4500 along -m_direction sends the bolt that way.
        bolt.transform.position = transform.TransformPoint(new Vector3(0f, 2.6f, 0f));
        bolt.transform.eulerAngles = transform.eulerAngles;
        bolt.GetComponent<Rigidbody2D>().AddForce(m_direction * (-4500f));
        if (m_arrowCount == 2)
        {
            // Only the second bolt has its mine shown.
            bolt.transform.Find("mine").gameObject.SetActive(true);
        }
    }
    public void     ConnectWithBody(GameObject _arrow, GameObject _body)
    {
        // The finish depends on shots fired, not hits recorded, so any hit arriving once two bolts
        // are out triggers it.
        m_arrArrows.Add(_arrow);
        if (m_arrowCount == 2)
        {
            m_body0.rigidbody.gravityScale = 1;
            m_body1.rigidbody.gravityScale = 1;
            m_body2.rigidbody.gravityScale = 1;

            m_body0.rigidbody.drag = 0;
            m_body1.rigidbody.drag = 0;
            m_body2.rigidbody.drag = 0;

            m_body0.rigidbody.angularDrag = 0;
            m_body1.rigidbody.angularDrag = 0;
            m_body2.rigidbody.angularDrag = 0;

            GameObject boom = Instantiate(m_boom);
            boom.transform.position = m_mainBody.GetPosition();

            for(int i = 0; i < m_arrArrows.Count; ++i)
            {
                // Every recorded bolt's hinge is switched off before the ragdoll breaks apart, so
                // no bolt stays joined to the pieces.
                m_arrArrows[i].GetComponent<HingeJoint2D>().enabled = false;
            }

            Ragdoll ragdoll = m_ragdoll;

            ragdoll.BreakApart();

            // Each part gets a random vector from the unit square, normalised to length 1 and
            // passed to SetImpuls.
            Vector2 impuls = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetImpuls(impuls.normalized * 1.0f);

            impuls = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetImpuls(impuls.normalized * 1.0f);

            impuls = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
            ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetImpuls(impuls.normalized * 1.0f);

            // The bolt just added is the last entry and is hidden at the explosion.
            m_arrArrows[m_arrArrows.Count - 1].SetActive(false);

            GameObject finalText = Instantiate(m_text);
            finalText.transform.position = Vector3.zero;

			FatalitySound.PlayFatalitySound(FatalitySoundType.CROSSBOWALITY_TEXT);
			FatalityName.instance.PlayFatalityName(4);
			SoundManager.PlayMineExplosion();
        }
		// The hit sound plays for every connected bolt, including the finishing one.
		FatalitySound.PlayFatalitySound(FatalitySoundType.CROSSBOWALITY_HIT, m_ragdoll.audioSourceMain, 0.7f);
        StartCoroutine(Join(_arrow, _body));
    }
    IEnumerator Join(GameObject _arrow, GameObject _body)
    {
        // After 0.05 s the bolt's hinge is enabled and joined to the main body's rigidbody, whose
        // rotation is then frozen.
        yield return new WaitForSeconds(0.05f);
        m_mainBody.GetComponent<Rigidbody2D>().isKinematic = false;
        _arrow.GetComponent<HingeJoint2D>().enabled = true;
        _arrow.GetComponent<HingeJoint2D>().connectedBody = m_mainBody.GetComponent<RagdollPart>().rigidbody;
        m_mainBody.GetComponent<RagdollPart>().rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
    }

}
