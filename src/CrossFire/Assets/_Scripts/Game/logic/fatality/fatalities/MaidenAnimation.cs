/*
 * Plays the wheel door-closed sound through the AudioSource named "audioSource" under this
 * object's grandparent; Start and Update are empty.
 */
using UnityEngine;

public class MaidenAnimation : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void PlayCloseDoor()
    {
        AudioSource source = transform.parent.parent.Find("audioSource").GetComponent<AudioSource>();
        SoundManager.PlaySoundWeapon(source, WeaponSoundType.WHEEL_DOOR_CLOSED, 1);
    }
}
