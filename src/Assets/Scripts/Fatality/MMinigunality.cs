/*
 * Stages a scripted kill: a head circles in place while a sword fades in above the ragdoll, drops
 * onto it and then homes to a fixed point on the head. The first trigger contact from a Player
 * part of type 6, 7 or 8 reveals the head and plays a yell. ShowSword starts the sword, and the
 * sword's own trigger calls BreakBody to scatter the body and, after a slowdown, show the text.
 * Update runs each stage from flags, in order: show, fall, fly to head.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MMinigunality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private GameObject m_head;
    [SerializeField]
    private GameObject m_sword;
    [SerializeField]
    private GameObject m_particles;

    private SpriteRenderer m_swordSprite;
    /// <summary>
    /// Degrees per second, so one circle of the head takes 4 seconds.
    /// </summary>
    private float m_angularSpeed = 90f;
    private float m_circleRadius = 0.5f;
    private Vector3 m_headStartPos = new Vector3(0, -0.5f);
    private float m_angle;
    private int m_circleCount;
    private bool m_swordFallingDown;
    private bool m_needShowSword;
    private bool m_moveToBody = true;
    private float m_flyOffset = 0.5f;
    /// <summary>
    /// Delay in seconds before the sword appears once ShowSword is called; it starts at zero, so
    /// the fade begins on the next frame.
    /// </summary>
    private float m_swordShowOffset;
    private bool m_flyToHead;
    /// <summary>
    /// Sword target in the head's local space, converted with TransformPoint each frame so it
    /// follows the circling head.
    /// </summary>
    private Vector3 m_swordLocPosInHead = new Vector3(-3.5f, -0.25f);
    private float m_swordAngleInHead = 325;
    private FatalityText m_text;
    
    private float m_musicVolume;
    /// <summary>
    /// Assigned only in the first qualifying OnTriggerEnter2D; BreakBody plays its sound through
    /// it.
    /// </summary>
    private AudioSource m_audioSource;
    bool disgraced;
    private float speed = 20;

    private void Start()
    {
        transform.position = Vector3.zero;
        m_particles.SetActive(false);

        m_sword.transform.Find("trail").gameObject.SetActive(false);
        m_swordSprite = m_sword.GetComponentInChildren<SpriteRenderer>();
        Color col = m_swordSprite.color;
        col.a = 0;
        m_swordSprite.color = col;
        m_sword.SetActive(false);

        m_head.SetActive(false);
        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0, 7, 0);
        m_text.endPoint = new Vector3(0, 2, 0);
    }

    private void Update()
    {
        UpdateHeadMoving();
        UpdateSwordFallDawn();
        UpdateSwordShow();
        m_text.Update();
    }

    public void BreakBody()
    {
        Game.instance.GetRagdoll().BreakApart();
        // Random.Range with int arguments excludes the upper bound, so each factor is -1 or 0: a
        // part gets an impulse of (-0.75, 0.75) or (0, 0.75) and a torque of -1.5 or 0.
        Game.instance.GetRagdoll().GetPartByType(6).SetImpuls(new Vector2(Random.Range(-1, 1), 1) * 0.75f);
        Game.instance.GetRagdoll().GetPartByType(6).GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1, 1) * 1.5f);
        Game.instance.GetRagdoll().GetPartByType(7).SetImpuls(new Vector2(Random.Range(-1, 1), 1) * 0.75f);
        Game.instance.GetRagdoll().GetPartByType(7).GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1, 1) * 1.5f);
        Game.instance.GetRagdoll().GetPartByType(8).SetImpuls(new Vector2(Random.Range(-1, 1), 1) * 0.75f);
        Game.instance.GetRagdoll().GetPartByType(8).GetComponent<Rigidbody2D>().AddTorque(Random.Range(-1, 1) * 1.5f);
        m_particles.SetActive(true);
        m_particles.transform.position = Game.instance.GetRagdoll().GetPos() + Vector3.up * 0.5f;
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.GUILLOTINE_ATTACK, 0.6f, true, true);
        StartCoroutine(CreateText());
    }

    private IEnumerator CreateText()
    {
        // Quarter speed for half a second, then normal speed and two more seconds before the text.
        Game.instance.SetSpeed(0.25f);
        yield return new WaitForSeconds(0.5f);
        Game.instance.SetSpeed(1);
        yield return new WaitForSeconds(2f);
        m_text.Create();
        FatalityName.instance.PlayFatalityName(67);
    }

    private void UpdateSwordShow()
    {
        if(m_needShowSword)
        {
            m_swordShowOffset -= Time.deltaTime;
            if(m_swordShowOffset < 0)
            {
                if(!m_sword.activeSelf)
                {
                    m_sword.SetActive(true);
                }
                Color col = m_swordSprite.color;
                // Alpha climbs 2 per second, so a full fade-in takes 0.5 s; when it tops out,
                // falling starts and the trail is switched on.
                col.a += Time.deltaTime * 2f;
                if(col.a > 1)
                {
                    col.a = 1;
                    m_swordFallingDown = true;
                    m_needShowSword = false;
                    m_sword.transform.Find("trail").gameObject.SetActive(true);
                }
                m_swordSprite.color = col;
            }
            // Held at height 3 over the ragdoll's current x until the fade ends.
            m_sword.transform.position = new Vector3(Game.instance.GetRagdoll().GetPos().x, 3, 0);
        }
    }

    private void UpdateSwordFallDawn()
    {
        if(!m_swordFallingDown)
        {
            return;
        }
        if(m_moveToBody)
        {
            m_sword.transform.position += Vector3.down * speed * Time.deltaTime;
            speed += Time.deltaTime * 10;
            // Once below the ragdoll, the fall ends and the head flight begins; both flags change
            // together so the fall branch runs no more.
            if(m_sword.transform.position.y < Game.instance.GetRagdollPos().y)
            {
                m_moveToBody = false;
                m_flyToHead = true;
                m_sword.transform.Find("trail").gameObject.SetActive(false);
            }
        }
        if(m_flyToHead)
        {
            m_flyOffset -= Time.deltaTime;
            if(m_flyOffset < 0)
            {
                Vector3 vec = m_head.transform.TransformPoint(m_swordLocPosInHead) - m_sword.transform.position;
                float distance = vec.magnitude;
                vec.Normalize();
                // Step is 5 × distance × deltaTime, so the sword eases in: at 2 units away it
                // moves 10 units per second, at 0.2 units only 1.
                m_sword.transform.position += vec * 5f * distance * Time.deltaTime;
                if(m_sword.transform.eulerAngles.z != m_swordAngleInHead)
                {
                    m_sword.transform.eulerAngles -= new Vector3(0, 0, 200 * Time.deltaTime);
                    // Turns at 200 degrees per second until within 5 degrees of 325, then snaps to
                    // it exactly so the inequality above ends the turning.
                    if(Mathf.Abs(m_sword.transform.eulerAngles.z - m_swordAngleInHead) < 5)
                    {
                        m_sword.transform.eulerAngles = new Vector3(0, 0, m_swordAngleInHead);
                    }
                }
            }
        }
    }

    private void UpdateHeadMoving()
    {
        m_angle += m_angularSpeed * Time.deltaTime;
        // On the frame the angle crosses a new multiple of 360, the count catches up and one
        // position update is skipped; e.g. 360.8 floors to 1, which is greater than 0.
        if(Mathf.FloorToInt(m_angle / 360f) > m_circleCount)
        {
            m_circleCount++;
            return;
        }
        m_head.transform.position = m_headStartPos 
            + new Vector3(Mathf.Cos(m_angle * Mathf.Deg2Rad), Mathf.Sin(m_angle * Mathf.Deg2Rad), 0) * m_circleRadius;
        Debug.DrawLine(m_headStartPos, m_head.transform.position);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if(collision.GetComponent<RagdollPart>().GetPartType() == 6 
                || collision.GetComponent<RagdollPart>().GetPartType() == 7
                || collision.GetComponent<RagdollPart>().GetPartType() == 8)
            {
                if(!disgraced)
                {
                    disgraced = true;
                    m_head.SetActive(true);
                    MusicController._FadeGameMusic();
                    m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
                    FatalitySound.PlayFatalitySound(FatalitySoundType.MINIGUNALITY_YELL, m_audioSource, 1, false, 1);
                }
            }
        }
    }

    public void ShowSword()
    {
        m_needShowSword = true;
    }

    private void OnDestroy()
    {
        m_text.Destroy();
        StopAllCoroutines();
    }
}
