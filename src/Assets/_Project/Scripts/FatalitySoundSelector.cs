/*
 * Pairs a fatality sound type with its clips; FatalitySound searches these pairs by type.
 */
using UnityEngine;

[System.Serializable]
public class FatalitySoundSelector
{
		public  FatalitySoundType   type;
		public  AudioClip[]         audioClips;
}
