/*
 * Floating damage number: Init writes the truncated damage into a text mesh and a shadow mesh on
 * the FX sorting layer, and Update drifts it upward at a speed that decays each frame.
 */
using UnityEngine;

public class DamageDone : MonoBehaviour {
	
	private Vector2 m_aim;
	private float m_speed = 4.0f;
	private float m_damage;
	private float m_lifeTime = 1.0f;
	private TextMesh m_text;
	private TextMesh m_shadow;
	private float m_mul = 0.1f;
	
	public void Init(float damage)
	{
		// The start velocity is 4/4 = 1 times m_speed 4, which gives 4 units per second upward.
		m_aim = new Vector2(0.0f, 4.0f / m_speed);
		m_damage = damage;
		
		m_shadow = transform.Find("shadow").GetComponent<TextMesh>();
		m_shadow.text = string.Empty + (int)damage;
		Renderer _r = transform.Find("shadow").GetComponent<Renderer>();
		// At order 31 the shadow draws under the text at 1000.
		_r.sortingOrder = 31;
		_r.sortingLayerName = "FX";
		
		m_text = transform.Find("text").GetComponent<TextMesh>();
		m_text.text = string.Empty + (int)damage;
		_r = transform.Find("text").GetComponent<Renderer>();
		_r.sortingOrder = 1000;
		_r.sortingLayerName = "FX";
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = transform.position;
		pos.x += m_aim.x * Time.deltaTime * m_speed;
		pos.y += m_aim.y * Time.deltaTime * m_speed;
		transform.position = pos;
		
		// The decay is per frame, so it depends on frame rate: after 10 frames the speed is
		// 0.95^10 ≈ 0.60 of the start.
		m_aim = m_aim * 0.95f;
		
		m_lifeTime -= Time.deltaTime;
		
		if (m_lifeTime < 0.0f)
		{
		}
	}
}
