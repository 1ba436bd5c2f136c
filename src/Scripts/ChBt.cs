using UnityEngine;

public class ChBt : MonoBehaviour {
	
	public static bool NEED_CH = false;
	
	private int m_counter;
	private UnityEngine.UI.Image m_img;
	
	// Use this for initialization
	void Start () {
		m_img = GetComponent<UnityEngine.UI.Image>();
		// Starts fully transparent and turns opaque white once the click threshold is passed.
		m_img.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Clk()
	{
		m_counter++;
		// The eleventh click sets NEED_CH, restarts the count and shows the image.
		if (m_counter > 10)
		{
			NEED_CH = true;
			m_counter = 0;
			m_img.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}
}
