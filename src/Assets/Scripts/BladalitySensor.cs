/*
 * Fires the blade fatality once, on the first trigger contact with any of the ragdoll's three body
 * parts. It pins those parts to this sensor in a fixed vertical stack and tells the Bladality
 * object to start its blood and hit sounds.
 */
using UnityEngine;

public class BladalitySensor : MonoBehaviour
{
    [SerializeField]
    private GameObject m_bladeality;
    /// <summary>
    /// Cleared on the first matching hit, so later contacts do nothing.
    /// </summary>
    private bool m_trigger = true;

    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (!m_trigger)
        {
            return;
        }

        if (_collider.gameObject.GetComponent<RagdollPart>() != null)
        {
            if (_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0 ||
                _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1 ||
                _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_2)
            {
                // Set before the work, so that any further trigger events are ignored.
                m_trigger = false;
                Ragdoll ragdoll = GameObject.Find("Game").GetComponent<Game>().GetRagdoll();
                GameObject tail0 = ragdoll.GetPartByType(RagdollPart.T_BODY_0).gameObject;
                GameObject tail1 = ragdoll.GetPartByType(RagdollPart.T_BODY_1).gameObject;
                GameObject tail2 = ragdoll.GetPartByType(RagdollPart.T_BODY_2).gameObject;

                // Rotation is cleared before reparenting, so the parts hang upright relative to
                // the sensor.
                tail0.transform.localEulerAngles = Vector3.zero;
                tail1.transform.localEulerAngles = Vector3.zero;
                tail2.transform.localEulerAngles = Vector3.zero;

                tail0.transform.parent = transform;
                tail1.transform.parent = transform;
                tail2.transform.parent = transform;

                // All three parts sit at x -0.5, with heights 0.5, 0.2 and 0, stacked one above
                // another.
                tail0.transform.localPosition = new Vector3(-0.5f, 0.5f, 0);
                tail1.transform.localPosition = new Vector3(-0.5f, 0.2f, 0);
                tail2.transform.localPosition = new Vector3(-0.5f, 0, 0);
                m_bladeality.GetComponent<Bladality>().StartSpawnBlood();
            }
        }
    }
}
