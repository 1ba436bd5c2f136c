using UnityEngine;

public class StartGameButton : MonoBehaviour {

	private Transform m_fx;

	// Use this for initialization
	void Start () {

		m_fx = transform.Find("medieval_fx");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetFXVisibility(bool flag)
	{
		// Has no effect when there is no "medieval_fx" child.
		if ( m_fx != null )
		{
			m_fx.gameObject.SetActive( flag );
		}
	}
}
