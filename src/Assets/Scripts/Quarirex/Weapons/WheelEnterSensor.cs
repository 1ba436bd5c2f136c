/*
 * During play, a living Player-tagged part entering this trigger is passed to the Wheel's AddPart,
 * and while a part stays inside it is passed to DamagePart. Parts of a hanging ragdoll are ignored
 * unless the ragdoll hangs in this wheel, and on entry box parts skip that check.
 */
using UnityEngine;

public class WheelEnterSensor : MonoBehaviour
{
    private Wheel m_wheel;

    private void Start()
    {
        // The Wheel component is found two levels up the hierarchy, on the sensor's grandparent.
        this.m_wheel = this.transform.parent.parent.gameObject.GetComponent<Wheel>();
    } //end Start()

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (Game.state != "play")
            return;
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
          if (!(_collider.gameObject.GetComponent<RagdollPart>().IsBoxPartType()) && Game.instance.GetRagdoll().isHanging && !Game.instance.GetRagdoll().IsHangInWeapoin(this.m_wheel))
            return;
            this.m_wheel.AddPart(_collider.gameObject.GetComponent<RagdollPart>());
        }
    } //end OnTriggerEnter2D()

    private void OnTriggerExit2D(Collider2D _collider)
    {
    }

    private void OnTriggerStay2D(Collider2D _collider)
    {
        if (Game.state != "play")
            return;
        if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
        {
            if (Game.instance.GetRagdoll().isHanging && !Game.instance.GetRagdoll().IsHangInWeapoin(this.m_wheel))
                return;
            this.m_wheel.DamagePart(_collider.gameObject.GetComponent<RagdollPart>());
        }
    } //end OnTriggerStay2D()
}
