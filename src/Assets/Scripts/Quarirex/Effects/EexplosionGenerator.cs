/*
 * Repeatedly respawns the m_exp prefab at this object's position and rotation, and keeps only one
 * live instance, parented here.
 */
using UnityEngine;

public class EexplosionGenerator : MonoBehaviour
{
    public GameObject m_exp;
    private float m_time;
    private GameObject m_f;

    private void Start()
    {
    } //end Start()

    private void Update()
    {
        this.m_time += Time.deltaTime;
        // Waits until more than 1.5 seconds have built up; the counter resets only when a new
        // instance is spawned.
        if ((double) this.m_time <= 1.5)
            return;
        if ((bool) (Object) this.m_f)
            Object.Destroy((Object) this.m_f);
        this.m_time = 0.0f;
        this.m_f = Object.Instantiate<GameObject>(this.m_exp, this.transform.position, this.transform.rotation);
        this.m_f.transform.parent = this.transform;
    } //end Update()
}
