/*
 * Fires the Animator trigger "trig" at random intervals of 5 to 9 whole seconds.
 */
using System;
using UnityEngine;

public class MainMenuBug : MonoBehaviour
{
    Animator m_anim;
    float m_time = 5;

    void Start()
    {
        m_anim = GetComponent<Animator>();
    }

    void Update()
    {
        m_time -= Time.deltaTime;

        if (m_time < 0)
        {
            m_time = UnityEngine.Random.Range(5, 10);
            m_anim.SetTrigger("trig");
        }
    }
}
