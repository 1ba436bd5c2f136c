/*
 * Pairs a WeaponSoundType with an inspector-editable array of its clips.
 */
using UnityEngine;

[System.Serializable]
public class WeaponSoundSelector
{
		public  WeaponSoundType     type;
		public  AudioClip[]         audioClips;
}
