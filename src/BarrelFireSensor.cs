/*
 * Starts a 1.5 burn on the RagdollPart of any Player-tagged collider that is not dead. It does
 * this both when the collider enters this trigger and on every physics step it stays inside.
 */
using UnityEngine;

public class BarrelFireSensor : MonoBehaviour
{

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
	}

	protected void OnTriggerEnter2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player")
		{
			RagdollPart component = _collider.gameObject.GetComponent<RagdollPart>();
			if (!component.isDead)
			{
				component.StartBurn(1.5f);
			}
		}
	}

	protected void OnTriggerStay2D(Collider2D _collider)
	{
		if (_collider.gameObject.tag == "Player")
		{
			RagdollPart component = _collider.gameObject.GetComponent<RagdollPart>();
			if (!component.isDead)
			{
				component.StartBurn(1.5f);
			}
		}
	}
}
