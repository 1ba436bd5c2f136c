using UnityEngine;

public class HM_DaggerBackCollider : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Any non-dagger contact on the back stops the spin and turns the trails off.
	/// </summary>
	public void OnCollisionEnter2D (Collision2D col)
	{
		if (col.gameObject.tag != "dagger")
		{
			
			transform.parent.GetComponent <HM_Dagger> ().FailedCollision ();
			transform.parent.GetComponent <HM_Dagger> ().StopUpdateAngle ();
		}
	}

}
