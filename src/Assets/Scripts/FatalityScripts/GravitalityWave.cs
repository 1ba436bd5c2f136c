/*
 * Tears ragdoll parts from the gravity wave: when one of the three body parts enters the trigger,
 * it calls Tear on the object named "gravitality(Clone)", then blocks tearing for 0.2 s.
 */
using UnityEngine;

public class GravitalityWave : MonoBehaviour
{
    private float m_offset = 0.2f;
    private bool m_canTear = true;

    void OnEnable()
    {
        gameObject.layer = 1 >> LayerMask.GetMask(new string[] { "Default" });
    }

    void Update()
    {
        UpdateOffset();
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        RagdollPart body = _collider.gameObject.GetComponent<RagdollPart>();
        if (body != null)
        {
            if (body.GetPartType() == RagdollPart.T_BODY_0
                || body.GetPartType() == RagdollPart.T_BODY_1
                || body.GetPartType() == RagdollPart.T_BODY_2)
            {
                if (m_canTear)
                {
                    GameObject.Find("gravitality(Clone)").GetComponent<Gravitality>().Tear();
                    m_canTear = false;
                }
            }
        }
    }

    private void UpdateOffset()
    {
        // m_offset counts down only while tearing is blocked, and is reset to 0.2 when tearing is
        // allowed again.
        if (!m_canTear)
        {
            m_offset -= Time.deltaTime;
            if (m_offset < 0f)
            {
                m_canTear = true;
                m_offset = 0.2f;
            }
        }
    }
}
