/*
 * Picks a random head idle (1–6) for the Animator when it exists. state reports the last pick and
 * starts at 1.
 */
using UnityEngine;

public class RagdollHead : MonoBehaviour
{
    Animator m_anim;
    int m_animState = 1;

    public int state { get { return m_animState; } }

    void Start()
    {
        m_anim = GetComponent<Animator>();
    }

    public void SetNextIdleId()
    {
        if (m_anim)
        {
            m_animState = Random.Range(1, 7);

            m_anim.SetInteger("next_head_idle", m_animState);

        }
    }
}
