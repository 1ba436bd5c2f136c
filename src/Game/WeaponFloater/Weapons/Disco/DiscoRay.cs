/*
 * A decorative disco beam. Each instance picks one of six colours, a random spin speed from 0.1 to
 * 0.4 and a base brightness. Every frame it raycasts to a wall, rebuilds a fanned quad mesh up to
 * the hit and moves a tinted light-dot sprite there. While on, brightness pulses between the base
 * value and 30% of it. TurnOff starts a fade that lowers brightness by elapsed seconds, and
 * updates stop once it drops below zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiscoRay : MonoBehaviour {

	private GameObject m_lightDot;

	private float m_width1 = 0.1f;
	
	private Vector3[] m_vertices = new Vector3[4];
	private Vector2[] m_uv = new Vector2[4];
	private Color[] m_colors = new Color[4];
	private int[] m_triangles = new int[6];

	private Color m_color;

	private const float MAX_SPEED = 0.4f;

	private float m_speed;
	private float m_baseRotation;
	
	private List<Color> COLORS;
	
	private Mesh m_mesh;
	
	private bool m_on;
	private bool m_inTurnOff;

	private float m_baseMul = 1;
	private float m_mul = 1;
	private float m_mulFadePrc = 0.3f;
	private float m_mulStep = 0.01f;
	
	private Game m_game;
	
	private void Start() {
		COLORS = new List<Color>();
		COLORS.Add(new Color(1, 0, 0, 1)); //red
		COLORS.Add(new Color(0, 1, 0, 1)); //green
		COLORS.Add(new Color(0, 0, 1, 1)); //blue

		COLORS.Add(new Color(1, 1, 0, 1)); //yellow
		COLORS.Add(new Color(0, 1, 1, 1)); //cyan 
		COLORS.Add(new Color(1, 0, 1, 1)); //magenta

		// Degrees per frame, scaled by Game.m_timeSpeed in Update.
		m_speed = Random.Range(0.1f, MAX_SPEED);
		float dir = Random.Range(0f, 1f);

		m_baseRotation = transform.eulerAngles.z;

		m_mesh = GetComponent<MeshFilter>().mesh;
		m_lightDot = transform.Find("light_dot").gameObject;

		SetupColors();
		SetupTriangles();

		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingLayerName = "FX";
		renderer.sortingOrder = 15;
		
		m_game = GameObject.Find("Game").GetComponent<Game>();
	}
	
	private void Update() {
		if (!m_on) {
			return;
		}
		
		if (m_inTurnOff) {
			// The fade uses real seconds and ignores the game's time speed; from 0.25 it ends
			// after about a quarter second.
			m_mul -= Time.deltaTime;
			if (m_mul < 0) {
				m_on = false;
				m_inTurnOff = false;
			}
		} else {
			// Pulse example with base 0.25: the floor is 0.075. At time speed 1, m_mul falls 0.01
			// per frame, the step flips sign once it dips under 0.075, and flips back once it
			// rises above 0.25. A value pushed below zero is reset to the base.
			m_mul -= m_mulStep * m_game.m_timeSpeed;
			if (m_mul < (m_baseMul * m_mulFadePrc)) {
				m_mulStep *= -1;
				if (m_mul < 0) {
					m_mul = m_baseMul;
				}
			}
			if (m_mul > m_baseMul) {
				m_mulStep *= -1;
			}
		}
		
		UpdateColors();
		SetupVertices();

		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_speed * m_game.m_timeSpeed);
	}
	
	private void SetupColors() {
		m_color = RandomColor();

		// Base brightness is 0.2 to 0.3, and the starting value is lowered by a random amount up
		// to 30% of it, so rays start at different points in the pulse.
		m_mul = Random.Range(0.2f, 0.3f);
		m_baseMul = m_mul;

		float maxMul = m_baseMul * m_mulFadePrc;
		float r = Random.Range(0, maxMul);
		m_mul -= r;

		// The light dot uses the same hue at alpha 0.1.
		Color c = new Color(m_color.r, m_color.g, m_color.b, 0.1f);

		m_lightDot.GetComponent<SpriteRenderer>().color = c;
	}
	
	private Color RandomColor() {
		int num = Random.Range(0, COLORS.Count);
		return COLORS[num];
	}
	
	private void UpdateColors() {
		// Near corners carry the colour and far corners are black, so the beam fades out along its
		// length.
		m_colors[0] = m_color * m_mul; 
		m_colors[1] = m_color * m_mul;
		m_colors[2] = m_color * 0;
		m_colors[3] = m_color * 0;
	}
	
	private void SetupTriangles() {
		m_uv[0] = new Vector2(0, 0);
		m_uv[1] = new Vector2(1, 0);
		m_uv[2] = new Vector2(0, 1);
		m_uv[3] = new Vector2(1, 1);
		
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;
		m_triangles[3] = 2;
		m_triangles[4] = 1;
		m_triangles[5] = 3;
	}
	
	private void SetupVertices() {
		Vector2 dir = transform.TransformVector(new Vector2(1, 0));
		
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, dir, 20);
		float ang = 0;
		float dist = 0;
		
		// The first hit in array order tagged walls or wallsForDiscoRay and not named block(Clone)
		// sets dist; if there is none, dist stays 0.
		if (hits.Length > 0) {
			foreach (RaycastHit2D hit in hits) {
				if (hit.collider.gameObject.tag == "walls" || hit.collider.gameObject.tag == "wallsForDiscoRay") {
					if (hit.collider.gameObject.name != "block(Clone)") {
						dist = hit.distance;
						Vector3 v = transform.InverseTransformVector(hit.normal);
						ang = LightingSegment.GetAngle(v);
						break;
					}
				}
			}
		}

		m_lightDot.transform.eulerAngles = new Vector3(0, 0 , ang + transform.eulerAngles.z + 90);
		Vector2 pos = dir * dist; pos.x += transform.position.x; pos.y += transform.position.y;
		m_lightDot.transform.position = pos;

		// The dot's size grows with the hit distance; before the shared 1.3 factor, its height is
		// 7% of its width.
		float scal = m_width1 * dist;
		m_lightDot.transform.localScale = new Vector3(scal * 1.3f, (scal * 0.07f) * 1.3f, 1);

		// From here the quad is 1 unit wide at the origin and 10 wide at the hit.
		m_width1 = 1;
		scal = 10;
		m_vertices[0] = new Vector3(0, -m_width1/2, 0);
		m_vertices[1] = new Vector3(0, m_width1/2, 0);
		m_vertices[2] = new Vector3(dist, -scal/2, 0);
		m_vertices[3] = new Vector3(dist, scal/2, 0);
		
		m_mesh.Clear();
		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_triangles;
		m_mesh.colors = m_colors;
		m_mesh.uv = m_uv;
	}
	
	public void ResetForPlayMode() {
		transform.eulerAngles = new Vector3(0, 0, m_baseRotation);
	}
	
	public void TurnOn() {
		m_on = true;
		m_inTurnOff = false;
		gameObject.SetActive(true);
		if (m_lightDot) {
			m_lightDot.SetActive(true);
		}
	}
	
	/// <summary>
	/// Only starts the fade and hides the dot; the GameObject stays active, whereas TurnOn also
	/// activates it.
	/// </summary>
	public void TurnOff() {
		m_inTurnOff = true;
		m_lightDot.SetActive(false);
	}
}
