/*
 * Makes a name letter appear after a random 0–1 s delay set by Init, counted down by the owner's
 * MUpdate calls, with an effect and a pop sound.
 */
using UnityEngine;

public class FunalityLetter : MonoBehaviour
{
    public AudioSource m_audioSource;
    public GameObject m_appearFX;
    private float m_waitTime;

    public void Init()
    {
        m_waitTime = Random.Range(0f, 1f);
    }

    public void MUpdate(float time)
    {
        // Only a positive delay counts down, so Appear runs once, on the frame the delay drops
        // below zero.
        if (m_waitTime > 0f)
        {
            m_waitTime -= time;
            if (m_waitTime < 0f)
            {
                Appear();
            }
        }
    }

    private void Appear()
    {
        gameObject.SetActive(true);
        GameObject fx = (GameObject)Instantiate(m_appearFX, transform.position, new Quaternion());
        BaseWeapon.SetLayerRecursively(fx, "fatality");
        SoundManager.PlayBoxPop(m_audioSource, 0.6f);
    }
}
