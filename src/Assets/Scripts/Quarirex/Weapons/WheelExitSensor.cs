/*
 * During play, reports a living Player-tagged collider leaving this trigger to the Wheel two
 * levels up through RemovePart; the enter and stay callbacks do nothing.
 */
using UnityEngine;

public class WheelExitSensor : MonoBehaviour
{
    private Wheel m_wheel;

    private void Start()
    {
        this.m_wheel = this.transform.parent.parent.gameObject.GetComponent<Wheel>();
    } //end Start()

    private void OnTriggerEnter2D(Collider2D _collider)
    {
    }

    private void OnTriggerExit2D(Collider2D _collider)
    {
        if (Game.state != "play")
      return;
      if (_collider.gameObject.tag == "Player" && !_collider.gameObject.GetComponent<RagdollPart>().isDead)
            this.m_wheel.RemovePart(_collider.gameObject.GetComponent<RagdollPart>());
    } //end OnTriggerExit2D()

    private void OnTriggerStay2D(Collider2D _collider)
    {
    }
}
