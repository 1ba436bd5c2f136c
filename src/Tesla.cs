/*
 * One tower of a linked pair; the tower marked by SetAsMain owns the shared lightning effect and a
 * ray toward its partner in connectedLightning. Each Update the main tower rebuilds a quad mesh
 * and box sensor spanning the gap, and pushes its ammo to the partner so both progress bars agree.
 * Firing restarts the lightning and spins both towers' animations, and switching modes stops or
 * regenerates it. The ray is drawn only in building mode.
 */
using UnityEngine;

public class Tesla:BaseWeapon
{
	public GameObject connectedLightning; 
	public GameObject m_lightingPrefab;
	public float m_rayWidth = 0.2f;
	private GameObject m_lighting; 
	private bool m_main;
	private GameObject m_ray;
	private BoxCollider2D m_sensor;
	protected SimpleProgressor m_progressor;
	private Mesh m_mesh;
	private bool m_drawRay = true;
	private Vector3[] m_vertices = new Vector3[4];
	private int[] m_triangles = new int[6];
	private Vector3 m_start;
	private Vector3 m_end;
	private Vector3 m_direction = new Vector3();

	private bool m_destroyConnected = true;
	private Animator m_anim;

	protected override void Start()
	{
        base.Start();

        m_needFollowRagdollParts = false;

		m_ray = transform.Find("ray").gameObject;
		m_ray.GetComponent<TeslaRay>().SetTesla(this);
		m_sensor = m_ray.GetComponent<BoxCollider2D>();
		m_mesh = m_ray.GetComponent<MeshFilter>().mesh;
		m_progressor = transform.Find("tesla_animation").Find("progressor").GetComponent<SimpleProgressor>();
		// The ray object is active only on the main tower, so SetAsMain must run before Start for
		// it to show.
		m_ray.SetActive(m_main);

		m_anim = transform.Find ("tesla_animation/rotation/rotation" ).GetComponent<Animator> ();
		StopLightening();

        Dragon.AddWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
	
	public override void InitLevel(int lvl)
	{
		m_lvl = lvl;
		
		// Level 2 raises the ammo multiplier to 1.5 and switches the grid placement mode; any
		// other level keeps the defaults.
		switch(m_lvl)
		{
			case 1: 
				break;
				
			case 2:
				m_maxAmmoMultipler = 1.5f;
				m_gridElement.SetMyPlacementMode(8);
				break;
				
			default:
				break;
		}

		m_grid.SetZonesVisible(true, false);
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate ();
	}
	
	protected override void Update()
	{
		base.Update ();
		
		if(m_main && m_lighting == null)
		{
			CreateLighting();
		}
		
		UpdateRay();
		
		m_progressor.SetVals(m_ammo, m_maxAmmo);
		
		if (m_main)
		{
			connectedLightning.GetComponent<Tesla>().SetCurrAmmo(m_ammo);
		}
	}

	public void SetAsMain()
	{
		m_main = true;
	}
	
	public void CreateLighting()
	{
		m_lighting = GameObject.Instantiate(m_lightingPrefab) as GameObject;
		m_lighting.transform.parent = transform;
		Vector3 pos = transform.Find("radius_renderer").localPosition;
		pos.z = 0f;
		m_lighting.transform.localPosition = pos;
		
		GameObject B = m_lighting.transform.Find("B").gameObject;
		Vector3 otherPos = connectedLightning.transform.Find("radius_renderer").transform.position;
		otherPos.z = 0;
		B.transform.position = otherPos;
		
		m_start = pos;
		// The end point is kept in this tower's local space, the same space as m_start, so
		// UpdateRay can take their difference directly.
		m_end = transform.InverseTransformPoint(otherPos);
		
		CreateRay();
		UpdateRay();
	}

	public override void Place()
	{

	}
	
	private void CreateRay()
	{
		// Triangles 0-1-2 and 0-2-3 over the four corners form a single rectangle.
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;
		
		m_triangles[3] = 0;
		m_triangles[4] = 2;
		m_triangles[5] = 3;
	}
	
	private void UpdateRay()
	{
		// Clearing first leaves an empty mesh on non-main towers and outside building mode.
		m_mesh.Clear();
		
		if(m_main && m_drawRay)
		{
			Vector3 otherPos = connectedLightning.transform.Find("radius_renderer").transform.position;
			otherPos.z = 0;
			m_end = transform.InverseTransformPoint(otherPos);
			m_direction = m_end - m_start;
			
			// The quad lies along the ray's local x axis, from 0 to the gap length and m_rayWidth
			// thick; rotating m_ray then aims it at the partner.
			m_vertices[0] = new Vector3(0, -m_rayWidth / 2f, 0);
			m_vertices[1] = new Vector3(0, m_rayWidth / 2f, 0);
			m_vertices[2] = new Vector3(m_direction.magnitude, m_rayWidth / 2f, 0);
			m_vertices[3] = new Vector3(m_direction.magnitude, -m_rayWidth / 2f, 0);
			
			m_mesh.vertices = m_vertices;
			m_mesh.triangles = m_triangles;
			
			// Example: direction (3, 4) gives length 5 and 53.13 degrees, plus the tower's own z
			// rotation; a mirrored tower with negative x scale uses 360 minus that.
			float angle = Mathf.Atan2(m_direction.y, m_direction.x) * Mathf.Rad2Deg + transform.eulerAngles.z;
			
			if(transform.localScale.x < 0)
			{
				angle = 360 - angle;
			}
			
			m_ray.transform.eulerAngles = new Vector3(0, 0, angle);
			
			m_sensor.size = new Vector2(m_direction.magnitude, 0.5f);
			// Offsetting by half the length makes the 0.5-high sensor cover the ray from its
			// origin to the partner.
			m_sensor.offset = new Vector2(m_direction.magnitude / 2f, 0);
		}
	}
	
	public GameObject GetConnectedPart()
	{
		return connectedLightning;
	}

	public bool GetDestroyConnected()
	{
		return m_destroyConnected;
	}

	public void ResetDestroyConnected()
	{
		m_destroyConnected = false;
	}

	protected override void OnShot(RagdollPart _part, float distance)
	{
		if(m_lighting)
		{
			m_lighting.GetComponent<Lighting>().Continue(false);

            SoundManager.PlayLightningStrike(1);
		}

		SetRotation (true);
		connectedLightning.GetComponent<Tesla>().SetRotation(true);
	}
	
	public void StopLightening()
	{
		if(m_lighting)
		{
			m_lighting.GetComponent<Lighting>().Stop();
		}

		SetRotation (false);

		if (connectedLightning != null)
		{
			connectedLightning.GetComponent<Tesla> ().SetRotation (false);
		}

    }
	
	protected override void ResetForBuildingMode()
	{
		StopLightening();
		m_drawRay = true;
	}
	
	protected override void ResetForPlayMode()
	{
		m_drawRay = false;
		
		if(m_lighting)
		{
			GameObject B = m_lighting.transform.Find("B").gameObject;
			Vector3 otherPos = connectedLightning.transform.Find("radius_renderer").transform.position;
			otherPos.z = 0;
			B.transform.position = otherPos;
			
			m_lighting.GetComponent<Lighting>().Regenerate();
		}
	}
	
	public void SetRotation(bool flag)
	{
		// The animator is looked up on every call, so a call from the partner works even before
		// this tower's Start has set m_anim.
		m_anim = transform.Find ("tesla_animation/rotation/rotation").GetComponent<Animator> ();
		
		if(m_anim != null)
		{
			m_anim.SetBool("working", flag);
		}
	}

	private void OnDestroy()
	{
		Dragon.RemoveWeaponOnWall(transform.Find("particleCollider").gameObject);
	}
}
