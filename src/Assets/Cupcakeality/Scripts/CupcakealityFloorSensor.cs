/*
 * Placed at y = -4 in Start, it tells the parent Cupcakeality the ragdoll has landed when part
 * T_BODY_0, T_BODY_1 or T_BODY_2 enters, then disables itself so it fires once.
 */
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
        	if (otherPart.GetPartType() == RagdollPart.T_BODY_0 ||
        		otherPart.GetPartType() == RagdollPart.T_BODY_2 ||
        		otherPart.GetPartType() == RagdollPart.T_BODY_1)
        	{
        		GetComponentInParent<Cupcakeality>().SetCakeOnFloor();
        		gameObject.SetActive(false);
        	}
        }
    }
}
