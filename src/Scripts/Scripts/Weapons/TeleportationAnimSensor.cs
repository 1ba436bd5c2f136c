/*
 * Reports each entering collider that has its own Rigidbody2D to the parent TeleportationAnim. It
 * calls In or Out depending on whether this object is named in or out; any other name does
 * nothing.
 */
using UnityEngine;

public class TeleportationAnimSensor : MonoBehaviour 
{
	private TeleportationAnim m_telAnim;

	// Use this for initialization
	void Start () 
	{
		m_telAnim = GetComponentInParent<TeleportationAnim> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		Rigidbody2D rb = collision.GetComponent<Rigidbody2D> ();
		if (rb != null) {
			if (gameObject.name == "in") {
				m_telAnim.In ();
			} else if (gameObject.name == "out") {
				m_telAnim.Out ();
			}
		}
	}
}
