/*
 * Lives on the child of a Dragon that holds the hide animator, and forwards its calls to the
 * Dragon on its parent. OnEnable finds the hide smoke under either the fire or the frost body path
 * and leaves it stopped and inactive. ReadyToAttack turns off its own animator and calls
 * Dragon.Ready, which enables the dragon's updates.
 */
using UnityEngine;

public class DragonHideAnim : MonoBehaviour 
{
    ParticleSystem m_hideSmoke;
    Transform m_dino;

    void OnEnable()
    {
        m_dino = transform.parent;
        
        Transform hideSmoke = transform.Find("m_dinofire_body/m_dinofire_body_anim/m_dinofire_head/m_dinofire_head_anim/hide_smoke");

        if (hideSmoke == null)
        {
            hideSmoke = transform.Find("m_dinofrost_body/m_dinofrost_body_anim/m_dinofrost_head/m_dinofrost_head_anim/hide_smoke");
        }

        if (hideSmoke != null)
        {
            m_hideSmoke = hideSmoke.GetComponent<ParticleSystem>();
            m_hideSmoke.Stop();
            m_hideSmoke.gameObject.SetActive(false);
        }
    }
    
    void Update()
    {

    }

    public void ReadyToAttack()
    {
        GetComponent<Animator>().enabled = false;
        transform.parent.GetComponent<Dragon>().Ready();
    }

    public void PlayHideSmoke()
    {
        if (m_hideSmoke != null)
        {
            // Mirrors the smoke by the dragon's x scale.
            m_hideSmoke.transform.localScale = new Vector3(m_dino.transform.localScale.x, 1, 1);
            m_hideSmoke.gameObject.SetActive(true);
            m_hideSmoke.Play();
            m_dino.GetComponent<Dragon>().PlaySnort();
        }
    }

    public void HideSmokeParticles()
    {
        // Assumes OnEnable found the smoke.
        m_hideSmoke.gameObject.SetActive(false);
    }

    public void ProgressorOnTop()
    {
        transform.parent.GetComponent<Dragon>().ProgressorOnTop();
    }

    public void ProgressorReturn()
    {
        transform.parent.GetComponent<Dragon>().ReturnProgressor();
    }
}
