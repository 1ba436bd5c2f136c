/*
 * Runs a monster fatality. Once the ragdoll's main body lies below y -4 and is nearly still, this
 * object jumps to x ±13 on the side away from the ragdoll, starts a looping monster sound and
 * walks toward the body. Within 2.6 units it fires the mouth animator's "eat" trigger and halts.
 * SetBodyInMouth pins the main body to a mouth point with gravity off. BrakeBody restores gravity,
 * scatters the parts with blood and shows the fatality text. StopEating resumes the walk past the
 * body until |x| exceeds 20, where the "end" trigger fires.
 */
using UnityEngine;

public class MMaceality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_word;
    [SerializeField]
    private GameObject m_mouseAnim;
    [SerializeField]
    private GameObject m_posInMouth;   
    [SerializeField]
    private AudioClip m_monsterSFX;

    /// <summary>
    /// Latched in UpdateBodyPos; it gates walking and is never cleared.
    /// </summary>
    private bool m_bodyOnFloor;
    [SerializeField]
    private float m_speed = 1.0f;

    private Ragdoll m_ragdoll;

    private bool m_isMoving;

    /// <summary>
    /// While true, UpdateBodyInMouth snaps the main body to m_posInMouth every frame.
    /// </summary>
    private bool m_bodyInMouth;

    /// <summary>
    /// Set by StopEating so the walk no longer halts at the body.
    /// </summary>
    private bool m_ate;

    private AudioSource m_audioSource;

    private FatalityText m_text;

    // Start is called before the first frame update
    void Start()
    {
        m_ragdoll = Game.instance.GetRagdoll();

        m_text = new FatalityText(m_word);
        m_text.startPos = new Vector3(0.0f, 7.0f, 0.0f);
        m_text.endPoint = new Vector3(0.0f, 1.5f, 0.0f);

        m_audioSource = transform.Find("mouse/audioSource").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBodyPos();
        UpdateMoving();
        UpdateBodyInMouth();

        m_text.Update();
    }

    public void StopEating()
    {
        m_isMoving = true;
        m_ate = true;
    }
    

    public void SetBodyInMouth()
    {
        m_bodyInMouth = true;

        // Gravity is zeroed on the three body parts while held; BrakeBody sets it back to 1.
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetGravityScale(0.0f);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetGravityScale(0.0f);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetGravityScale(0.0f);
    }

    public void BrakeBody()
    {
        m_bodyInMouth = false;

        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetGravityScale(1.0f);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetGravityScale(1.0f);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetGravityScale(1.0f);

        // Parts are split first so each gets its own random unit impulse and a spin of 50 to 99
        // degrees per second.
        Game.instance.GetRagdoll().BreakApart();
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).SetImpuls(Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360)) * Vector3.up);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).SetImpuls(Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360)) * Vector3.up);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).SetImpuls(Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360)) * Vector3.up);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_0).rigidbody.angularVelocity = Random.Range(50, 100);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.angularVelocity = Random.Range(50, 100);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.angularVelocity = Random.Range(50, 100);

        for(int i = 0; i < 5; i++){
            // Five blood sprays come from the main body in random directions.
            DecalManager.instance.SpawnAllBlood(null, m_ragdoll.mainBody.GetPosition(), Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 360)) * Vector3.up, 1.0f, true, true);
        }

        m_text.Create();
        FatalityName.instance.PlayFatalityName(12);
    }

    private void UpdateBodyInMouth()
    {
        if(m_bodyInMouth)
        {
            m_ragdoll.mainBody.rigidbody.position = m_posInMouth.transform.position;
        }
    }

    private void UpdateBodyPos()
    {
        if (!m_bodyOnFloor)
        {
            // The body counts as landed only when it is below y -4 and slower than 0.2 on the same
            // frame.
            if (m_ragdoll.mainBody.GetPosition().y < -4.0f)
            {
                if (m_ragdoll.mainBody.rigidbody.velocity.magnitude < 0.2f)
                {
                    m_bodyOnFloor = true;

                    // A ragdoll at x > 0 puts the monster at x -13 with mirrored scale, so it
                    // walks toward +x; otherwise it starts at x 13 and walks toward -x.
                    if (m_ragdoll.GetPos().x > 0.0f)
                    {
                        transform.position = new Vector3(-13.0f, -1.8f);
                        transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                    }
                    else
                    {
                        transform.position = new Vector3(13.0f, -1.8f);
                    }

                    m_isMoving = true;

                    PlayMonsterSFX();
                }

            }
        }
    }

    private void PlayMonsterSFX()
    {
        m_audioSource.loop = true;
        m_audioSource.clip = m_monsterSFX;
        m_audioSource.Play();
    }

    private void UpdateMoving()
    {
        if (m_bodyOnFloor && m_isMoving)
        {
            var pos = transform.position;
            // Moves along transform.right times -localScale.x. At m_speed 1 and 60 fps that is
            // about 0.017 units per frame.
            pos += transform.right * -transform.localScale.x * m_speed * Time.deltaTime;

            if(!m_ate){
                // Halts within 2.6 units of the body's x; the new position is still applied this
                // frame.
                if (Mathf.Abs(pos.x - m_ragdoll.mainBody.GetPosition().x) < 2.6f)
                {
                    m_mouseAnim.GetComponent<Animator>().SetTrigger("eat");
                    m_isMoving = false;
                }
            }

            transform.position = pos;

            // Past |x| 20 the walk ends; with m_ate set, the monster reaches this only after
            // StopEating.
            if(Mathf.Abs(transform.position.x) > 20.0f)
            {
                m_isMoving = false;
                m_mouseAnim.GetComponent<Animator>().SetTrigger("end");
            }
        }
    }

    private void OnDestroy()
    {
        m_text.Destroy();
    }
}
