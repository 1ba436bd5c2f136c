/*
 * Caches a child's AudioSource at start and, through HideMsg, destroys the parent object along
 * with this component.
 */
using UnityEngine;

public class DungeonCompleteMsg : MonoBehaviour
{
    private AudioSource m_audioSource;

    private void Start()
    {
        // Expects a direct child named audioSource; without it, Find returns null and this line
        // throws.
        this.m_audioSource = this.transform.Find("audioSource").GetComponent<AudioSource>();
    } //end Start()

    private void Update()
    {
    } //end Update()

    public void MsgHideSFX()
    {
    } //end MsgHideSFX()

    public void HideMsg()
    {
        Object.Destroy((Object) this.transform.parent.gameObject);
    } //end HideMsg()
}
