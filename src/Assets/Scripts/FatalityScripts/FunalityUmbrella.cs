/*
 * Plays the hit animation when a Player-tagged object collides while m_hit is false; the bounce
 * sound plays on every collision.
 */
using UnityEngine;

public class FunalityUmbrella : MonoBehaviour
{
    private bool m_hit = false;
    public Animator m_anim;
    public AudioSource m_audioSource;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!m_hit)
        {
            if (collision.gameObject.tag == "Player")
            {
                m_anim.SetTrigger("hit");
            }
        }
        WeaponSound.PlayBugJump(m_audioSource, 0.8f);
    }
}
