/*
 * Runs a fatality scene in which a ragdoll body part entering this object's 2D trigger marks the
 * ragdoll as on the floor. Update then damps the first body part's velocity until it is nearly
 * still, places the swatter beside the ragdoll and fires its animator's "hit" trigger.
 * MElectricalitySwatterAnim forwards its SlowDownTime and BreakBody calls here. SlowDownTime
 * quarters game speed, and a coroutine restores it and, four seconds later, shows the fatality
 * text that Update steps every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MElectricality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private GameObject m_swatter;

    private FatalityText m_text;

    /// <summary>
    /// Set by OnTriggerEnter2D and never cleared, so only the first qualifying contact counts.
    /// </summary>
    private bool m_ragdollOnFloor;
    /// <summary>
    /// Latches once the velocity is low, so the swatter is placed and triggered a single time.
    /// </summary>
    private bool m_ragdollStopped;
    private RagdollPart m_body0;

    private Ragdoll m_ragdoll;
    // Start is called before the first frame update
    void Start()
    {
        transform.position = Vector3.zero;
        // Cached because UpdateOnFloor reads this part's rigidbody every frame.
        m_body0 = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_0);
        // Hidden until UpdateOnFloor finds the ragdoll at rest.
        m_swatter.SetActive(false);

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0.0f, 7.0f, 0.0f);
        m_text.endPoint = new Vector3(0.0f, 1.0f, 0.0f);

        m_ragdoll = Game.instance.GetRagdoll();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateOnFloor();
        UpdateSwatter();

        m_text.Update();
    }

    public void SlowDownTime()
    {
        Game.instance.SetSpeed(0.25f);
        // The text appears only through this coroutine, so it shows only after SlowDownTime has
        // been called.
        StartCoroutine(ReturnTime(0.3f));
    }

    public void BreakBody()
    {
        // Parts are split first so each body part flies off alone, each with a random direction of
        // length 0.5.
        Game.instance.GetRagdoll().BreakApart();
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_0).SetImpuls(Random.insideUnitCircle.normalized * 0.5f);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_1).SetImpuls(Random.insideUnitCircle.normalized * 0.5f);
        Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_2).SetImpuls(Random.insideUnitCircle.normalized * 0.5f);
    }

    private void UpdateOnFloor()
    {
        if(m_ragdollOnFloor)
        {
            if(!m_ragdollStopped)
            {
                // Above 0.1 the speed is cut to 80% per frame. Ignoring other forces, 2.0 goes
                // 1.6, 1.28 and so on, falling below 0.1 after 14 frames.
                if(m_body0.rigidbody.velocity.magnitude > 0.1f)
                {
                    m_body0.rigidbody.velocity *= 0.8f;
                }
                else
                {
                    m_ragdollStopped = true;
                    m_swatter.SetActive(true);

                    var pos = Game.instance.GetRagdollPos();
                    // The swatter goes 2.5 units toward the origin side of the ragdoll and 2 up,
                    // and is mirrored on the positive side. For example, a ragdoll at (3, -4) puts
                    // it at (0.5, -2).
                    if (pos.x > 0.0f)
                    {
                        pos.x -= 2.5f;
                        m_swatter.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                    }
                    else
                    {
                        pos.x += 2.5f;
                    }
                    pos.y += 2.0f;

                    m_swatter.transform.position = pos;
                    m_swatter.GetComponentInChildren<Animator>().SetTrigger("hit");


                }
            }
        }        
    }

    private void UpdateSwatter()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_ragdollOnFloor) return;
        if (collision.tag == "Player")
        {
            // Only the three body parts count; the Player tag implies a RagdollPart component is
            // present.
            if(collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0
                || collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1
                || collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2)
            {
                m_ragdollOnFloor = true;
            }
        }
    }

    private IEnumerator ReturnTime(float time)
    {
        yield return new WaitForSeconds(time);
        Game.instance.SetSpeed(1.0f);
        // The text and fatality name appear four seconds after normal speed returns.
        yield return new WaitForSeconds(4.0f);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(69);
    }

    private void OnDestroy()
    {
        m_text.Destroy();
    }
}
