/*
 * Plays a fish fatality. SetFish places the fish at the position recorded by the fish generator
 * and shows it. While pinning is on, Update holds the bodies reported by the fish sensor on the
 * edge of the fish collider. After 0.4 s UpdateRagdollBreak sprays blood once and slows game
 * speed. Its ReturnTime coroutine then restores speed, ends pinning, makes the fish a gravity-free
 * dynamic body with a random diagonal velocity and shows the fatality text 0.2 s later.
 * ChangeVelocity turns that velocity from a surface normal and wall position, and UpdateMoving
 * reapplies it every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MFishality : MonoBehaviour
{
    [SerializeField]
    private GameObject m_textPref;
    [SerializeField]
    private GameObject m_sign;
    [SerializeField]
    private GameObject m_fish;
    [SerializeField]
    private GameObject m_fishAnimObj;
    [SerializeField]
    private Rigidbody2D m_fishRigBody;


    private GameObject m_lFish;

    private FatalityText m_text;

    /// <summary>
    /// Delay in seconds before the break, measured by summing Time.deltaTime into
    /// m_currentBreakTime.
    /// </summary>
    private float m_breakTime = 0.4f;
    private float m_currentBreakTime;

    /// <summary>
    /// Latches the break so blood and slow-down happen once.
    /// </summary>
    private bool m_ragdollBreak;
    /// <summary>
    /// Cleared in ReturnTime, so bodies stop being pinned once the fish starts moving.
    /// </summary>
    private bool m_needUpdatePos = true;

    private CircleCollider2D m_fishColliser;
    FishalitySensor m_fishSensor;

    /// <summary>
    /// Fish velocity of length 2, written by SetVelocity and ChangeVelocity and applied only while
    /// m_needMove is true.
    /// </summary>
    Vector2 m_impulseVector = Vector2.zero;
    bool m_needMove;

    // Start is called before the first frame update
    void Start()
    {
        m_sign.transform.position = Vector3.zero;

        m_fishColliser = m_fish.GetComponentInChildren<CircleCollider2D>();
        m_fishSensor = m_fish.GetComponentInChildren<FishalitySensor>();

        m_text = new FatalityText(m_textPref);
        m_text.startPos = new Vector3(0.0f, 7.0f, 0.0f);
        m_text.endPoint = new Vector3(0.0f, 2.5f, 0.0f);

        SoundManager.PlaySoundWeapon(transform.Find("audioSource").GetComponent<AudioSource>(), WeaponSoundType.FISH_SPELL, 0.4f);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateShowSign();
        UpdateRagdollBreak();
        UpdatPos();

        m_text.Update();

        UpdateMoving();
    }

    public void SetFish(GameObject fish)
    {
        m_lFish = fish;
        var fishPos = m_lFish.GetComponent<mFishGenerator>().lastPosDealDamage;
        // z is zeroed to keep the fish on the 2D plane.
        fishPos.z = 0.0f;
        m_fish.transform.position = fishPos;
        m_fish.SetActive(true);
    }

    public void ChangeVelocity(Vector2 normal, Vector3 wallPos)
    {
        // Every branch below overwrites this random sign, so only the wall side and the current
        // velocity choose the turn.
        int sign = Random.Range(0, 100) > 50 ? -1 : 1;

        // A wall with x of 0 is top or bottom, chosen by y; otherwise the sign of x picks left or
        // right. The sign turns the normal by +45° or -45° around z. Example: a bottom wall while
        // moving right gives -1, so normal (0, 1) becomes (0.707, 0.707), then (1.414, 1.414)
        // after scaling.
        if(wallPos.x == 0)
        {
            if(wallPos.y < 0)
            {
                sign = m_impulseVector.x > 0 ? -1 : 1;
            }
            else
            {
                sign = m_impulseVector.x > 0 ? 1 : -1;
            }
        }
        else if(wallPos.x < 0)
        {
            sign = m_impulseVector.y > 0 ? 1 : -1;
        }
        else
        {
            sign = m_impulseVector.y > 0 ? -1 : 1;
        }

        m_impulseVector = Quaternion.AngleAxis(45 * sign, Vector3.forward) * normal;
        m_impulseVector.Normalize();
        m_impulseVector *= 2.0f;
    }

    void UpdateMoving()
    {
        if(m_needMove)
        {
            // Set every frame, so physics changes to this body's velocity are replaced by the
            // stored vector.
            m_fish.transform.Find("body").GetComponent<Rigidbody2D>().velocity = m_impulseVector;

            Debug.DrawLine(m_fish.transform.Find("body").position, m_fish.transform.Find("body").position + (Vector3)m_impulseVector);
        }
    }

    private void SetVelocity()
    {
        m_impulseVector = Vector2.zero;
        // Each axis is ±1, so the direction is one of four diagonals scaled to length 2. For
        // example, (1, -1) becomes about (1.414, -1.414).
        m_impulseVector.x = Random.Range(0, 100) > 50 ? 1 : -1;
        m_impulseVector.y = Random.Range(0, 100) > 50 ? 1 : -1;
        m_impulseVector.Normalize();
        m_impulseVector *= 2.0f;
    }

    void CreateText()
    {
        m_text.Create();
        FatalityName.instance.PlayFatalityName(66);
    }

    private void UpdateShowSign()
    {
    }

    public void UpdateRagdollBreak()
    {
        if(m_ragdollBreak) return;

        // With m_breakTime at 0.4, this fires on the first frame at or past 0.4 s.
        m_currentBreakTime += Time.deltaTime;
        if(m_currentBreakTime >= m_breakTime)
        {
            var ragdoll = Game.instance.GetRagdoll();
            Vector3 projCenter = m_fishColliser.bounds.center;
            RagdollPart body0 = ragdoll.GetPartByType(RagdollPart.T_BODY_0);
            RagdollPart body1 = ragdoll.GetPartByType(RagdollPart.T_BODY_1);
            RagdollPart body2 = ragdoll.GetPartByType(RagdollPart.T_BODY_2);

            // Blood sprays from each body part away from the fish collider's centre, five rounds
            // per part.
            Vector3 direction0 = body0.GetPosition() - projCenter;
            Vector3 direction1 = body1.GetPosition() - projCenter;
            Vector3 direction2 = body2.GetPosition() - projCenter;
            for (int i = 0; i < 5; i++)
            {
                DecalManager.instance.SpawnAllBlood(null, body0.GetPosition(), direction0, 1.0f, true, true);
                DecalManager.instance.SpawnAllBlood(null, body1.GetPosition(), direction1, 1.0f, true, true);
                DecalManager.instance.SpawnAllBlood(null, body2.GetPosition(), direction2, 1.0f, true, true);
            }
            m_ragdollBreak = true;

            // Quarter speed; ReturnTime restores it after 0.2 s.
            Game.instance.SetSpeed(0.25f);
            StartCoroutine(ReturnTime(0.2f));
        }
    }

    private void UpdatPos()
    {
        if (!m_needUpdatePos) return;

        // Each sensed body is moved to the point on the collider's circle that lies toward its
        // contact point.
        for (int i = 0; i < m_fishSensor.bodyCount; i++)
        {
            var projCenter = m_fishColliser.bounds.center;
            var move = m_fishSensor.GetContactPoint(i) - projCenter;
            Debug.DrawLine(projCenter, projCenter + move);
            move.Normalize();
            // The world radius is the collider radius times the x scales of the animation object
            // and the collider object, plus 0.05. For example, radius 0.5 with scales 2 and 1 puts
            // bodies 1.05 from the centre.
            move *= (m_fishColliser.radius * m_fishAnimObj.transform.localScale.x * m_fishColliser.gameObject.transform.localScale.x + 0.05f);
            Debug.DrawLine(projCenter, projCenter + move);

            var parent = m_fishSensor.GetBody(i).transform.parent;
            // The world target is converted through the parent so it holds regardless of the
            // parent's transform.
            m_fishSensor.GetBody(i).transform.localPosition = parent.InverseTransformPoint(projCenter + move);
        }
    }

    private IEnumerator ReturnTime(float timeOffset)
    {
        yield return new WaitForSeconds(timeOffset);

        Game.instance.SetSpeed(1.0f);

        m_needMove = true;
        m_needUpdatePos = false;
        // A dynamic body with zero gravity drifts with the velocity that SetVelocity picks next.
        m_fishRigBody.bodyType = RigidbodyType2D.Dynamic;
        m_fishRigBody.gravityScale = 0.0f;
        SetVelocity();

        yield return new WaitForSeconds(0.2f);

        CreateText();
    }

    private void OnDestroy()
    {
        m_text.Destroy();
        StopAllCoroutines();
    }
}
