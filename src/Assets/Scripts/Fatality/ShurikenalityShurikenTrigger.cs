/*
 * Detects the flying shuriken's first contact with a Player-tagged collider, tells the running
 * Shurikenality to break the ragdoll, then removes this handler and the shuriken's circle
 * collider.
 */
using UnityEngine;

public class ShurikenalityShurikenTrigger : MonoBehaviour
{
    private Shurikenality m_shurikenality = null;
    // Use this for initialization
    void Start ()
    {
        m_shurikenality = GameObject.Find("FatalityManager").transform.Find("shurikenality(Clone)").gameObject.GetComponent<Shurikenality>();
	}
	
	void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.tag == "Player")
        {
            m_shurikenality.BreakeRagdoll();
            Destroy(this);
            Destroy(this.gameObject.GetComponent<CircleCollider2D>());
        }
    }
}
