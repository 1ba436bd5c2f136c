/*
 * Pulses this object's uniform scale: Scale() makes it grow by 0.2 per second up to 1.2 times the
 * x scale it had at Start, and it then shrinks at the same rate back to that scale. A start scale
 * of 0.5 peaks at 0.6 after half a second; calling Scale during the shrink regrows it from its
 * current size.
 */
using UnityEngine;

public class GuillotineStreak : MonoBehaviour
{
    bool m_inScale = false;
    float m_maxScaleMult = 1.2f;
    float m_initScale = 0.1f;
    float m_maxScale = 0.1f;
    void Start()
    {
        m_initScale = transform.localScale.x;
        m_maxScale = m_initScale*m_maxScaleMult;
    }

    void Update()
    {
        float scale = transform.localScale.x;
        if (m_inScale == true)
        {
            if (scale < m_maxScale)
            {
                scale += (Time.deltaTime / 5);
                if (scale > m_maxScale)
                    scale = m_maxScale;
                transform.localScale = new Vector3(scale, scale, scale);
            }
            else
                m_inScale = false;
        }
        else
        {
            if (scale > m_initScale)
            {
                scale -= (Time.deltaTime / 5);
                if (scale < m_initScale)
                    scale = m_initScale;
                transform.localScale = new Vector3(scale, scale, scale);
            }
        }
    }
    public void Scale()
    {
        m_inScale = true;
    }
}
