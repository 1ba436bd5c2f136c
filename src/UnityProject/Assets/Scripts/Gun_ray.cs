/*
 * Shows the cannon's ray. Reset stretches its x scale to the shot distance, reactivates it,
 * retriggers the shot animation and refills m_life, which Update counts down each frame. PauseAnim
 * freezes the animator.
 */
using UnityEngine;

public class Gun_ray : MonoBehaviour
{
    private float m_life;
    private Animator m_animator;

    public float m_maxLife = 1;

    private void Start()
    {
        m_animator = transform.Find("anim").GetComponent<Animator>();
    }

    void Update()
    {
        m_life -= Time.deltaTime;
    }

    public void Reset(float distance)
    {
        m_animator.enabled = true;
        m_animator.SetTrigger("need_shot");
        this.gameObject.transform.localScale = new Vector3(distance, this.gameObject.transform.localScale.y, this.gameObject.transform.localScale.z);
        gameObject.SetActive(true);
        m_life = m_maxLife;
    }

    public void PauseAnim()
    {
        m_animator.enabled = false;
    }
    public void ResetAnim()
    {
        // Toggling the animator off and on before Play restarts gun_ray_shot from its first frame.
        m_animator.enabled = false;
        m_animator.enabled = true;
        m_animator.Play("gun_ray_shot", 0);
    }
}
