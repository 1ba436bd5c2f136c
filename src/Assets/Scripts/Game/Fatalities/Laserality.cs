/*
 * Runs a laser fatality over the ragdoll's three body segments. Start freezes the segments in
 * place as kinematic bodies and aligns this object with the main body. It also collects fifteen
 * sprite renderers under "laserality_pognali" and starts the show sound, with a hit sound
 * scheduled for later. Each LateUpdate re-skins those renderers, and each Update polls AttackEnded
 * to hide the real segments. Update also waits for the animator to finish, then releases the child
 * pieces as free physics bodies, spawns the word object and schedules the fatality name.
 */
using UnityEngine;

public class Laserality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_blood;
    [SerializeField]
    private GameObject m_word;
    /// <summary>
    /// The T_BODY_0 segment; its transform and rotation decide where and at what angle the effect
    /// appears.
    /// </summary>
    private RagdollPart m_mainBody;
    private AttackEnded m_attackEnded;
    private Animator m_animator;
    private Ragdoll m_ragdoll;
    protected AudioSource _audioSource;
    /// <summary>
    /// LateUpdate pairs these renderers with the skin's laserality parts by index, so the order
    /// they are added in must match the skin's order.
    /// </summary>
    System.Collections.Generic.List<SpriteRenderer> m_arrParts = new System.Collections.Generic.List<SpriteRenderer>();
    private Skin m_curSkin;

    void Start ()
    {
        m_ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
        m_mainBody = m_ragdoll.GetPartByType(RagdollPart.T_BODY_0);
        // Motion is cleared first so the segments stop exactly where they are before they become
        // kinematic, and gravity and collisions no longer move them.
        m_mainBody.rigidbody.velocity = Vector2.zero;
        m_mainBody.rigidbody.angularVelocity = 0f;

        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.velocity = Vector2.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.angularVelocity = 0f;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.velocity = Vector2.zero;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.angularVelocity = 0f;

        m_mainBody.rigidbody.isKinematic = true;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).rigidbody.isKinematic = true;
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).rigidbody.isKinematic = true;

        // Local offset (0.1, -0.1) in the main body's space, so the effect follows the body's
        // rotation; the Z angle copies the 2D rigidbody rotation in degrees.
        Vector3 start = m_mainBody.gameObject.transform.TransformPoint(new Vector3(0.1f, -0.1f, 0f));
        transform.position = start;
        transform.eulerAngles = new Vector3(0f, 0f, m_mainBody.rigidbody.rotation);

        m_attackEnded = transform.Find("laserality_pognali").gameObject.GetComponent<AttackEnded>();
        m_animator = transform.Find("laserality_pognali").gameObject.GetComponent<Animator>();

        _audioSource = gameObject.GetComponent<AudioSource>();
        FatalitySound.PlayFatalitySound(FatalitySoundType.LASERALITY_SHOW, _audioSource, 1, true, 1);

        // The hit sound fires two seconds after Start, independent of how far the animation has
        // progressed.
        StartCoroutine( StartHitSound() );

        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (2)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (1)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (3)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (4)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (5)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (6)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (7)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (8)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (9)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (10)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (11)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (12)").GetComponent<SpriteRenderer>());
        m_arrParts.Add(transform.Find("laserality_pognali").Find("body_kubik_1 (13)").GetComponent<SpriteRenderer>());

        // The skin is read once, so a skin change during the fatality is not picked up.
        m_curSkin = SkinManager.instance.skin;
    }

    /// <summary>
    /// LateUpdate runs after the Animator has evaluated for the frame, so these assignments
    /// override any sprite the animation keys on the same renderers. The skin's part list needs at
    /// least as many entries as m_arrParts.
    /// </summary>
    void LateUpdate (){
        // устанавливаем для каждой картинки свой спрайт
        for (int i = 0; i < m_arrParts.Count; i++)
        {
            m_arrParts[i].sprite = m_curSkin.GetLaseralityParts()[i];
        }
    }

    System.Collections.IEnumerator StartHitSound()
    {
        yield return new WaitForSeconds(2f);
        FatalitySound.PlayFatalitySound(FatalitySoundType.LASERALITY_HIT, _audioSource, 1, true, 1);
    }

    void Update ()
    {
        UpdateLassertAttack();
    }

    void UpdateLassertAttack()
    {
        if (m_attackEnded.IsEnded())
        {
            // Reset at once so the segments are hidden a single time for each end that AttackEnded
            // reports.
            m_attackEnded.Reset();
            ShowBrokenRagdoll();
        }

        if (m_animator.enabled)
        {
            // normalizedTime counts whole loops, so reaching 1 means the first layer's state has
            // played through once. Disabling the animator keeps this block from running again.
            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                m_animator.enabled = false;

                Transform body = transform.Find("laserality_pognali");

                for (int i = 0; i < body.childCount; i++)
                {
                    var rigidbody = body.GetChild(i).GetComponent<Rigidbody2D>();
                    if(rigidbody != null)
                    {
                        rigidbody.isKinematic = false;
                        // Keeping a hundredth of any existing velocity leaves the random impulse
                        // below as the main motion.
                        rigidbody.velocity = rigidbody.velocity / 100f;

                        // Random.Range with int arguments excludes the maximum, so each component
                        // is -1 or 0 and the impulse strength is 4 or 5.
                        Vector2 vector = new Vector2(Random.Range(-1, 1), Random.Range(-1, 1));
                        rigidbody.AddForce(vector.normalized * Random.Range(4, 6), ForceMode2D.Impulse);
                    }
                }

                GameObject text = Instantiate(m_word) as GameObject;
                text.transform.position = Vector3.zero;
                FatalitySound.PlayFatalitySound(FatalitySoundType.LASERALITY_TEXT, null, 1, true, 1);

                // The fatality name appears 0.5 seconds after the pieces are released.
                StartCoroutine(CreateText());
            }
        }
    }

    System.Collections.IEnumerator CreateText()
    {
        yield return new WaitForSeconds(0.5f);
        FatalityName.instance.PlayFatalityName(28);
    }

    void OnDestroy()
    {
        // Stops the pending hit-sound and name coroutines if the effect is destroyed before they
        // fire.
        StopAllCoroutines();
    }

    void ShowBrokenRagdoll()
    {
        // The three segments are deactivated, not destroyed, so the Ragdoll still holds valid
        // references to them.
        m_mainBody.gameObject.SetActive(false);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_1).gameObject.SetActive(false);
        m_ragdoll.GetPartByType(RagdollPart.T_BODY_2).gameObject.SetActive(false);
    }
}
