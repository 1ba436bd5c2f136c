/*
 * Shows one health value as "current/max" text and as a bar scaled on x.
 */
using UnityEngine;

public class DamageStat : MonoBehaviour {
	
	private UnityEngine.UI.Text m_text;
	private GameObject m_bar;
	
	// Use this for initialization
	void Start () {
		m_text = transform.Find("value").GetComponent<UnityEngine.UI.Text>();
		m_bar = transform.Find("bar").gameObject;
	}
	
	public void SetValues(float life, float maxLife)
	{
		// Looked up again, so SetValues works even when it is called before Start.
		m_text = transform.Find("value").GetComponent<UnityEngine.UI.Text>();
		m_bar = transform.Find("bar").gameObject;
		
		m_text.text = string.Empty + (int)life + "/" + (int)maxLife;
		// Fill is life/maxLife floored at 0: 30/120 gives 0.25, and negative life gives 0.
		float barFill = Mathf.Max(0.0f, life / maxLife);
		
		m_bar.transform.localScale = new Vector3(barFill, m_bar.transform.localScale.y);
	}
}
