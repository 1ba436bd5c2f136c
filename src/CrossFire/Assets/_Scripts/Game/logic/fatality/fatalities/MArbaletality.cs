/*
 * Runs a crossbow fatality in which SetBolt replaces the fired bolt with a copy that flies at
 * m_speed in slowed time. The copy overshoots, spins until it faces the torso, homes in and passes
 * through, repeating until it sticks. It can stick only after ReturnTime, one second later,
 * restores gravity and speed and sets its m_needStop. Coroutines play an impact sound at 2.2 s and
 * rain m_countBolt falling bolts at 4 s, which read m_body1, so SetBolt must run first. A landing
 * bolt calls CreateText, and two seconds later the fatality text and name appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MArbaletality : MonoBehaviour
{
    [SerializeField] private int m_countBolt = 2;
    [SerializeField] private float m_speed = 1.0f;

    [SerializeField]
    private GameObject m_textPref;

    [SerializeField]
    private GameObject m_boltPref;

    [SerializeField]
    private GameObject m_dropBoltPref;

    private GameObject m_bolt;

    private Vector3 m_targetPos = Vector2.zero;

    private RagdollPart m_body0;
    private RagdollPart m_body1;
    private RagdollPart m_body2;

    /// <summary>
    /// Spin speed in degrees per second, set to 2000 each time a spin begins; m_rotateDir picks its
    /// sign at random.
    /// </summary>
    private float m_angularSpeed = 360f;

    private int m_rotateDir = 1;

    private bool m_isRotate = false;
    private bool m_moveToRagdoll = false;

    private FatalityText m_text;

    /// <summary>
    /// Countdown started by CreateText before the text is shown; isCreated keeps the text from
    /// being created twice.
    /// </summary>
    private float m_textDelay = 2f;
    private bool m_inCreateText = false;

    private float m_angle = 0f;

    void Start()
    {
        StartCoroutine(StartBoltDrop(4.0f));

        StartCoroutine(ImpactSound(2.2f));

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 1, 0);
    }

    void Update()
    {
        UpdatePos();
        m_text.Update();

        if(m_inCreateText)
        {
            m_textDelay -= Time.deltaTime;
            if(m_textDelay < 0 && !m_text.isCreated)
            {
                m_text.Create();
                FatalityName.instance.PlayFatalityName(4);
            }
        }
    }

    /// <summary>
    /// Copies the fired bolt's position and rotation into a new bolt and links it back here. It
    /// zeroes the torso's velocity and drops its gravity to 0.1 so the body hangs while the bolt
    /// flies. The first target is 2 units ahead along the bolt's direction.
    /// </summary>
    public void SetBolt(GameObject bolt)
    {
        m_bolt = Instantiate(m_boltPref);
        m_bolt.transform.position = bolt.transform.position;
        m_bolt.transform.eulerAngles = bolt.transform.eulerAngles;

        m_bolt.GetComponent<MArbaletalityBolt>().Init(this);

        m_body0 = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_0);
        m_body1 = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_1);
        m_body2 = Game.instance.GetRagdoll().GetPartByType(RagdollPart.T_BODY_2);

        m_body0.rigidbody.velocity = Vector2.zero;
        m_body1.rigidbody.velocity = Vector2.zero;
        m_body2.rigidbody.velocity = Vector2.zero;

        m_body0.rigidbody.gravityScale = 0.1f;
        m_body1.rigidbody.gravityScale = 0.1f;
        m_body2.rigidbody.gravityScale = 0.1f;

        m_targetPos = m_bolt.transform.position + m_bolt.transform.right * 2f;

        Game.instance.SetSpeed(0.25f);

        StartCoroutine(ReturnTime(1f));
    }

    public void CreateText()
    {
        m_inCreateText = true;
    }

    /// <summary>
    /// Cycle: fly straight to m_targetPos, then within 0.4 units start spinning in a random
    /// direction. Once the bolt points within 20 degrees of the torso it homes in on it. Within 0.4
    /// units of the torso it takes a new target 1 to 2 units further along and flies straight
    /// again. NullBolt ends the cycle when the bolt sticks.
    /// </summary>
    private void UpdatePos()
    {
        if (m_bolt != null)
        {
            if(m_moveToRagdoll)
            {
                m_bolt.transform.right = (m_body1.transform.position - m_bolt.transform.position).normalized;
            }

            if (!m_isRotate)
            {
                Vector3 targetPoint = m_targetPos;
                if(m_moveToRagdoll)
                {
                    targetPoint = m_body1.transform.position;
                }

                if (Vector3.Distance(targetPoint, m_bolt.transform.position) < 0.4f)
                {
                    if(m_moveToRagdoll)
                    {
                        m_targetPos = m_bolt.transform.position + m_bolt.transform.right * Random.Range(1f, 2f);
                    }
                    else
                    {
                        m_angle = 0;
                        m_isRotate = true;
                        m_angularSpeed = 2000f;
                        m_rotateDir = Random.Range(0, 100) < 50 ? 1 : -1;
                    }

                    m_moveToRagdoll = false;
                }
            }
            
            if(m_isRotate)
            {
                m_angle += m_angularSpeed * Time.deltaTime * m_rotateDir;
                m_bolt.transform.right = Quaternion.Euler(0, 0, m_angularSpeed * Time.deltaTime * m_rotateDir) * m_bolt.transform.right;

                if (Vector3.Angle(m_bolt.transform.right, m_body1.transform.position - m_bolt.transform.position) < 20f)
                {
                    m_isRotate = false;
                    m_moveToRagdoll = true;
                }
            }

            // The bolt always advances along its current direction, including while spinning.
            m_bolt.transform.position = m_bolt.transform.position + m_bolt.transform.right * m_speed * Time.deltaTime;
        }
    }

    IEnumerator ImpactSound(float time)
    {
        yield return new WaitForSeconds(time);

        SoundManager.PlaySoundWeapon(null, WeaponSoundType.M_ARBALETALITY_IMPACT, 1f, false);
    }

    /// <summary>
    /// Spawns each bolt 6 to 9 units up and within 4 units of the torso horizontally. Each is aimed
    /// at a point within 2 units at torso height and fired at 32 to 40 units per second.
    /// </summary>
    IEnumerator StartBoltDrop(float time)
    {
        yield return new WaitForSeconds(time);

        for (int i = 0; i < m_countBolt; i++)
        {
            var bolt = Instantiate(m_dropBoltPref);
            bolt.transform.position = new Vector3(Random.Range(m_body1.transform.position.x - 4f, m_body1.transform.position.x + 4f), Random.Range(6f, 9f), 0);

            Vector3 target = new Vector3(Random.Range(m_body1.transform.position.x - 2f, m_body1.transform.position.x + 2f), m_body1.transform.position.y, 0);

            bolt.transform.right = (target - bolt.transform.position).normalized;
            bolt.GetComponent<Rigidbody2D>().velocity = bolt.transform.right * 40 * (Random.Range(0.8f, 1f));

            Debug.Log(target);
        }
    }

    /// <summary>
    /// Ends the slow motion: gravity goes to 0.5 and speed to normal, and the bolt is armed to
    /// stick on its next body hit.
    /// </summary>
    IEnumerator ReturnTime(float timeOffset = 0f)
    {
        yield return new WaitForSeconds(timeOffset);

        m_body0.rigidbody.gravityScale = 0.5f;
        m_body1.rigidbody.gravityScale = 0.5f;
        m_body2.rigidbody.gravityScale = 0.5f;

        Game.instance.SetSpeed(1f);

        m_bolt.GetComponent<MArbaletalityBolt>().m_needStop = true;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();

        m_text.Destroy();
    }

    /// <summary>
    /// Called by the bolt when it sticks; UpdatePos no longer moves it after this.
    /// </summary>
    public void NullBolt()
    {
        m_bolt = null;
    }
}
