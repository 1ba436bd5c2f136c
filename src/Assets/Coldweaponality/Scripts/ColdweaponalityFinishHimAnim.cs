/*
 * Lets animation calls re-enable input on the parent Coldweaponality and play drums or a one-shot
 * clip through one AudioSource.
 */
using UnityEngine;

public class ColdweaponalityFinishHimAnim : MonoBehaviour
{
	public	AudioSource				drums;
	public	AudioClip				m_finishHim;
	public void EnableInputs()
	{
		GetComponentInParent<Coldweaponality>().EnableInputs();
	}
	public void EnableInputsMobile()
	{
		GetComponentInParent<Coldweaponality>().EnableInputsMobile();
	}
	public void PlayDrums()
	{
		drums.Play();
	}

	public void PlayFinishHim()
	{
		// PlayOneShot plays the clip on top of any playing drums without replacing them.
		drums.PlayOneShot(m_finishHim);
	}
	
}
