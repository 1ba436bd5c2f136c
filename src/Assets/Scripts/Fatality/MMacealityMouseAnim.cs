/*
 * Forwards eating steps to the parent's MMaceality component, plays rat bite and footstep sounds,
 * and spawns blood at the ragdoll's main body.
 */
using UnityEngine;

public class MMacealityMouseAnim : MonoBehaviour
{
    private MMaceality m_maceality;
    private AudioSource m_audioSource;

    private void Start()
    {
        m_maceality = GetComponentInParent<MMaceality>();
        // The AudioSource comes from the parent's child named "audioSource", so Start must run
        // before Bite or PlayFootstepSound.
        m_audioSource = transform.parent.Find("audioSource").GetComponent<AudioSource>();
    }

    public void EndEat()
    {
        m_maceality.StopEating();
    }

    public void Bite()
    {
        m_maceality.SetBodyInMouth();
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.M_RAT_BITE, 1, true, true);
    }

    public void EndChew()
    {
        m_maceality.BrakeBody();
    }

    public void SpawnBlood()
    {
        // Each of the three passes aims blood in a random direction around the z axis.
        for(int i = 0; i < 3; i++)
        {
            DecalManager.instance.SpawnAllBlood(null, Game.instance.GetRagdoll().mainBody.GetPosition(), Quaternion.Euler(0, 0, Random.Range(0, 360)) * Vector3.up, 1, true, true);
        }
    }

    public void PlayFootstepSound()
    {
        SoundManager.PlaySoundWeapon(m_audioSource, WeaponSoundType.M_RAT_FOOTSTEP, 1, true, true);
    }
}
