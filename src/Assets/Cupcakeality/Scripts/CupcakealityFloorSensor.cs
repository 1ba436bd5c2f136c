using UnityEngine;

public class CupcakealityFloorSensor : MonoBehaviour
{
	void	Start ()
	{
		transform.position = new Vector3(0f, -4f, 0f);
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
        	RagdollPart otherPart = collision.GetComponent<RagdollPart>();
        	if (otherPart.GetPartType() == RagdollPartType.HEAD ||
        		otherPart.GetPartType() == RagdollPartType.BODY_BOTTOM ||
        		otherPart.GetPartType() == RagdollPartType.BODY_TOP)
        	{
        		GetComponentInParent<Cupcakeality>().SetCakeOnFloor();
        		gameObject.SetActive(false);
        	}
        }
    }
}
