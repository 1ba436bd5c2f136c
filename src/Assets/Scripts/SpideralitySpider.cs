/*
 * Makes a spider wander between random target points. It turns toward each point at a limited rate
 * while it keeps moving. After picking a target it may pause for a random time, and its running
 * sound is stopped and restarted to match.
 */
using System;
using UnityEngine;

public class SpideralitySpider: MonoBehaviour
{
    private Vector3 m_targetPos = Vector3.zero;
    private float m_speed = 1f;
    /// <summary>
    /// Turning rate in degrees per second; at 60 frames per second that is about 6 degrees per
    /// frame.
    /// </summary>
    private float m_angularSpeed = 360f;
    private float m_currentStoppingTime;
    /// <summary>
    /// Length of the next pause; it is re-rolled between 0.3 and 0.6 after each pause.
    /// </summary>
    private float m_stoppingTime = 0.5f;
    private bool m_needStop;
    private AudioSource m_audioSource;

    // Use this for initialization
    void Start()
    {
        m_audioSource = transform.Find("audioSource").GetComponent<AudioSource>();
        
        NewTargetPos();
        // Facing the first target directly means the first frames move straight without turning.
        transform.right = (m_targetPos - transform.position).normalized;
        // Cleared after NewTargetPos, so the spider never pauses on its first target, even if the
        // coin flip asked for a pause.
        m_needStop = false;
        gameObject.GetComponentInChildren<Animator>().SetInteger("state", 1);
        
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.SPIDER_RUN, 0.4f, true, false);
    }

    void Update()
    {
        // Only one of these does work in a frame, because each one checks m_needStop the opposite
        // way.
        UpdateMove();
        UpdateStopping();
    }

    private void UpdateStopping()
    {
        if (m_needStop == false)
        {
            return;
        }

        m_currentStoppingTime += Time.deltaTime;

        if (m_currentStoppingTime < m_stoppingTime)
        {
            return;
        }

        // When the pause ends, the next pause length is rolled, the timer is reset and the running
        // sound restarts.
        m_stoppingTime = UnityEngine.Random.Range(0.3f, 0.6f);
        m_currentStoppingTime = 0;
        m_needStop = false;

        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.SPIDER_RUN, 0.4f, true, false);
    }

    private void UpdateMove()
    {
        if (m_needStop == true)
        {
            return;
        }
        
        Vector3 moveVector = m_targetPos - transform.position;
        moveVector = moveVector.normalized * m_speed * Time.deltaTime;

        // When the heading is within 5 degrees of the target direction, the spider steps straight
        // at the target and faces along the step.
        if (Mathf.Abs(HandyFunctions.AngleBetweenVector(moveVector, transform.right)) < 5f)
        {
            transform.position += moveVector;
            transform.right = moveVector.normalized;
        }
        else
        {
            int mul = 1;

            // The sign of the angle picks the turning direction. The body rotates by up to
            // m_angularSpeed per second and still moves forward, so it runs in an arc.
            if (HandyFunctions.AngleBetweenVector(moveVector, transform.right) > 0)
            {
                mul = -1;
            }

            Vector3 newVec = Quaternion.Euler(0f, 0f, m_angularSpeed * mul * Time.deltaTime) * transform.right;
            newVec = newVec.normalized * m_speed * Time.deltaTime;
            transform.position += newVec;
            transform.right = newVec.normalized;
        }

        // Within 0.2 units the target counts as reached and a new one is picked, which may also
        // start a pause.
        if (Vector3.Distance(m_targetPos, transform.position) < 0.2f)
        {
            NewTargetPos();
        }
        
        Debug.DrawLine(transform.position, transform.position + transform.right);
        Debug.DrawLine(transform.position, m_targetPos, Color.red);
    }

    private void NewTargetPos()
    {
        // Candidate: 2 to 5 units away in a random whole-degree direction from the current
        // position.
        float dist = UnityEngine.Random.Range(2f, 5f);
        m_targetPos = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 360)) * (Vector3.right * dist);
        m_targetPos += transform.position;

        // If the candidate falls outside the main camera's viewport, it is replaced by a point one
        // unit away, toward a random spot on y 0 with x between -10 and 10.
        if (!Camera.main.rect.Contains(Camera.main.WorldToViewportPoint(m_targetPos)))
        {
            m_targetPos = new Vector3(UnityEngine.Random.Range(-10f, 10f), 0f, 0f) - transform.position;
            m_targetPos.Normalize();
            m_targetPos += transform.position;
        }

        // Int range 0..1 gives a coin flip for whether to pause before heading to this target.
        m_needStop = Convert.ToBoolean(UnityEngine.Random.Range(0, 2));

        if (m_needStop)
        {
            m_audioSource.Stop();
        }
    }
}
