/*
 * Sits on each bolt. Start finds the Crossbowality clone under FatalityManager. The first contact
 * with part T_BODY_0 or T_BODY_1 hands the bolt to ConnectWithBody, and touching a wall stops the
 * bolt shortly after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossbowalityBoltSensor : MonoBehaviour
{
    private Crossbowality     m_crossbowality;

    void Start()
    {
        m_crossbowality = GameObject.Find("FatalityManager")
            .transform.Find("Crossbowality(Clone)").GetComponent<Crossbowality>();;
    }

    void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player")
        {
            if (_collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_0 ||
                _collider.gameObject.GetComponent<RagdollPart>().GetPartType() == RagdollPart.T_BODY_1)
            {
                // An empty connectedBody marks an unattached bolt; Join fills it 0.05 s later, and
                // after that further body contacts are ignored.
                if (gameObject.GetComponent<HingeJoint2D>().connectedBody == null)
                {
                    m_crossbowality.ConnectWithBody(gameObject, _collider.gameObject);
                }
            }
        }
        if (_collider.gameObject.tag == "walls")
        {
            StartCoroutine(FreezBolt());
        }
    }

    IEnumerator FreezBolt()
    {
        // After 0.03 s the bolt turns kinematic with zero velocity, fixing it where it hit.
        yield return new WaitForSeconds(0.03f);
        gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
        gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
    }
}
