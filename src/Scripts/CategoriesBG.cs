using UnityEngine;

public class CategoriesBG : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// The whole object is destroyed in hand mode, not just this component.
		if (GameMode.IsHandMode())
		{
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
