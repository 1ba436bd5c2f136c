/*
 * Starts the teleport sequence when a Player-tagged collider whose RagdollPart type is T_BODY_1
 * enters.
 */
using UnityEngine;

public class FunalityTeleportSensor : MonoBehaviour
{
    [SerializeField]
    private Funality m_funality;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if (collision.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1)
            {
                m_funality.SetCameraFollow(true);
            }
        }
    }
}
