using UnityEngine;

public class FunalityTeleportSensor : MonoBehaviour
{
    [SerializeField]
    private Funality m_funality;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if (collision.GetComponent<RagdollPart>().GetPartType() == (int)RagdollPartType.LEFT_BODY)
            {
                m_funality.SetCameraFollow(true);
            }
        }
    }
}
