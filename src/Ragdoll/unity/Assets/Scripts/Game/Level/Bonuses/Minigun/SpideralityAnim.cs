/*
 * Public hooks that slow or restore game speed, play the leg hit sound, and pass control to the
 * parent Spiderality's BreakRagdoll, which Start looks up.
 */
using UnityEngine;

public class SpideralityAnim : MonoBehaviour
{
    Spiderality m_spiderality;

    void Start()
    {
        m_spiderality = GetComponentInParent<Spiderality>();
    }
    public void SlowDownTime()
    {
        Game.instance.SetSpeed(0.25f);
    }

    public void EndAnim()
    {
        // Requires Start to have run first, or m_spiderality is still null.
        m_spiderality.BreakRagdoll();
    }

    public void RestoreTime()
    {
        Game.instance.SetSpeed(1f);
    }

    public void PlaySFX()
    {
        AudioSource source = transform.Find("leg_main3/audioSource").GetComponent<AudioSource>();
        SoundManager.PlaySoundWeapon(source, WeaponSoundType.SPIDER_FATALITY_HIT, 1f, true, true);
    }
}
