/*
 * A damaging beam drawn as a single-colour quad mesh that is rebuilt every frame. A 2D raycast
 * along the ray's local x axis finds the first qualifying wall within 20 units, and the quad runs
 * from the origin to that hit, widening from m_width1 to m_width2. The beam turns by speed each
 * frame, scaled by the game's time speed, and TurnOn/TurnOff toggle both the update and the
 * GameObject. Living player parts touching its trigger are hit through the owning Disco's
 * ForceAttack. Leaving a disco-ray wall destroys any child ray, after first unregistering it from
 * the Disco.
 */
using UnityEngine;

public class DiscoDamageRay : MonoBehaviour {
	
	public float m_width1 = 0.1f;
	public float m_width2 = 3;

	private GameObject m_particles_holder;
	private ParticleSystem m_particles_1;
	private ParticleSystem m_particles_2;
	private ParticleSystem m_trail;

	private Vector3[] m_vertices = new Vector3[4];
	private Vector2[] m_uv = new Vector2[4];
	private Color[] m_colors = new Color[4];
	private int[] m_triangles = new int[6];

	public Color m_color = new Color(1.0f, 0.0f, 0.0f, 1.0f);

	private float m_baseRotation;
	
	private Mesh m_mesh;
	
	private bool m_on;

	private float m_baseMul = 1;
	private float m_mul = 1;
	private float m_mulFadePrc = 0.3f;
	private float m_mulStep = 0.01f;

	/// <summary>
	/// Degrees added to the z angle per frame, multiplied by Game.m_timeSpeed; child rays made at
	/// teleports have it set to 0.
	/// </summary>
	private float m_speed = 0.1f;

	private Disco m_disco;
	private DiscoDamageRay m_childRay;
	private Vector3 m_positionInTeleport;
	private TeleportManager m_teleportMaanger;
	private GameObject m_teleportOut;
	private GameObject m_teleportIn;

	private Game m_game;

	private void Awake() {
		// Stored so ResetForPlayMode can restore the starting angle.
		m_baseRotation = transform.eulerAngles.z;

		DontDestroyOnLoad(this);
		
		m_mesh = GetComponent<MeshFilter>().mesh;
		
		SetupColors();
		SetupTriangles();
		
		Renderer renderer = GetComponent<Renderer>();
		renderer.sortingLayerName = "Weapons1Back";
		renderer.sortingOrder = 70;

		m_particles_holder = transform.Find("part_holder").gameObject;
		m_trail = transform.Find("trail").GetComponent<ParticleSystem>();
		m_particles_1 = m_particles_holder.transform.Find("part").GetComponent<ParticleSystem>();
		m_particles_2 = m_particles_holder.transform.Find("part_2").GetComponent<ParticleSystem>();
		m_teleportMaanger = GameObject.Find("Managers").GetComponent<TeleportManager>();

		// Starts switched off: the GameObject stays inactive until TurnOn.
		TurnOff();

		m_game = GameObject.Find("Game").GetComponent<Game>();
	}
	
	/// <summary>
	/// _teleport stays null for the disco's own rays. For child rays it is the exit teleport that
	/// UpdateChildRays places them by.
	/// </summary>
	public void Init(Disco disco, GameObject _teleport = null) {
		m_disco = disco;
		m_teleportOut = _teleport;
	}
	
	private void Update() {
		if (!m_on) {
			return;
		}
		
		UpdateColors();
		SetupVertices();

		transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z + m_speed * m_game.m_timeSpeed);
	}
	
	/// <summary>
	/// Brightness is set once, to 1 minus a random amount up to 0.3, so between 0.7 and 1. Unlike
	/// DiscoRay, it never pulses.
	/// </summary>
	private void SetupColors() {
		m_mul = 1;
		m_baseMul = m_mul;

		float maxMul = m_baseMul * m_mulFadePrc;
		float r = Random.Range(0, maxMul);
		m_mul -= r;
	}
	
	private void UpdateColors() {
		// All four corners get the same colour, so the beam is uniform along its length.
		m_colors[0] = m_color * m_mul;
		m_colors[1] = m_color * m_mul;
		m_colors[2] = m_color * m_mul;
		m_colors[3] = m_color * m_mul;
	}
	
	private void SetupTriangles() {
		m_uv[0] = new Vector2(0, 0);
		m_uv[1] = new Vector2(1, 0);
		m_uv[2] = new Vector2(0, 1);
		m_uv[3] = new Vector2(1, 1);
		
		// Triangles (0,1,2) and (2,1,3) cover a quad whose near edge is vertices 0-1 and far edge
		// 2-3.
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;
		m_triangles[3] = 2;
		m_triangles[4] = 1;
		m_triangles[5] = 3;
	}
	
	private void SetupVertices() {
		Vector2 dir = transform.TransformVector(new Vector2(1, 0));
		
		// Hits are scanned in array order. The first one tagged walls or wallsForDisco and not
		// named block(Clone) sets the length. With no such hit, dist stays 0 and the beam
		// collapses to its origin.
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, dir, 20);
		float ang = 0;
		float dist = 0;
		
		if (hits.Length > 0) {
			for (int i = 0; i < hits.Length; i++) {
				if (hits[i].collider.gameObject.tag == "walls" || hits[i].collider.gameObject.tag == "wallsForDisco") {
					if (hits[i].collider.gameObject.name != "block(Clone)") {
						dist = hits[i].distance;

						Vector3 v = transform.InverseTransformVector(hits[i].normal);
						if (hits[i].normal.y != 0) {
							if (!m_particles_1.isPlaying) {
								m_particles_1.Stop();
							}
							if (!m_particles_2.isStopped) {
								m_particles_2.Play();
							}
						}
						if (hits[i].normal.x != 0) {
							if (!m_particles_1.isStopped) {
								m_particles_1.Play();
							}
							if (!m_particles_2.isPlaying) {
								m_particles_2.Stop();
							}
						}
						
						ang = LightingSegment.GetAngle(v);
						break;
					}
				}
			}
		}

		// The particle holder goes to the hit point, turned by the surface angle plus the ray
		// angle minus 90 degrees.
		float rot = ang + transform.eulerAngles.z - 90;

		m_particles_holder.transform.eulerAngles = new Vector3(0, 0 , rot);
		Vector2 pos = dir * dist; pos.x += transform.position.x; pos.y += transform.position.y;
		m_particles_holder.transform.position = pos;
		
		// The near edge is m_width1 wide at the origin and the far edge m_width2 wide at dist; the
		// defaults 0.1 and 3 fan the beam into a wedge.
		m_vertices[0] = new Vector3(0, -m_width1/2, 0);
		m_vertices[1] = new Vector3(0, m_width1/2, 0);
		m_vertices[2] = new Vector3(dist, -m_width2/2, 0);
		m_vertices[3] = new Vector3(dist, m_width2/2, 0);
		
		m_mesh.Clear();
		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_triangles;
		m_mesh.colors = m_colors;
		m_mesh.uv = m_uv;

		// need for teleport ray
		if (m_childRay) {
			Vector3 inTrans = pos;
			// The hit point, nudged 0.05 up, is stored in the entry teleport's local space; the
			// child ray maps it through its exit teleport each frame.
			inTrans.y += 0.05f;
			m_childRay.positionInTeleport = m_teleportIn.transform.InverseTransformPoint(inTrans);
		}
	}
	
	public float speed {
		get {
			return m_speed;
		}
		set {
			m_speed = value;
		}
	}

	public GameObject teleport {
		get {
			return m_teleportOut;
		}
	}

	public Vector3 positionInTeleport {
		get {
			return m_positionInTeleport;
		}
		set {
			m_positionInTeleport = value;
		}
	}
	
	public void ResetForPlayMode() {
		transform.eulerAngles = new Vector3(0, 0, m_baseRotation);
	}
	
	public void TurnOn() {
		m_on = true;
		gameObject.SetActive(true);
		if (m_trail && m_trail.isStopped) {
			m_trail.Play();
		}
	}
	
	public void TurnOff() {
		m_on = false;
		gameObject.SetActive(false);
		if (m_trail && m_trail.isPlaying) {
			m_trail.Stop();
		}
	}

	/// <summary>
	/// A player-tagged collider entering the beam whose ragdoll part is still alive is attacked
	/// through the Disco with distance 0.
	/// </summary>
	void OnTriggerEnter2D(Collider2D _collider) {
		if (_collider.gameObject.tag == "Player") {
			RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();
			if (!part.isDead) { 
				m_disco.ForceAttack(part, 0);
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D _collider) {
		// Leaving a wallsForDiscoRay collider tears down the child ray. It is removed from the
		// Disco's list before it is destroyed, so UpdateChildRays never touches a destroyed ray.
		if (_collider.gameObject.tag == "wallsForDiscoRay" && m_childRay != null) {
			m_disco.DestroyChildRay(m_childRay);
			Destroy(m_childRay.gameObject);
			m_childRay = null;
			m_teleportIn = null;
		}
	}

	public void SetPositionInTeleport(Vector3 _pos) {
		
	}
}
