/*
 * Builds a fixed quad mesh at start and drives a displacement effect through two material
 * properties. Blackhole calls SetDisplacement during attack and reload, and material writes happen
 * only when the value changes. With m_usePublicDis set, Update pushes the inspector value every
 * frame instead.
 */
using UnityEngine;

public class BlackholeMesh : MonoBehaviour
{

	private Mesh m_mesh;
	private Vector3[] m_vertices = new Vector3[4];
	private int[] m_triangles = new int[6];
	private Vector3 m_direction = new Vector3();
	private Vector2[] m_uv = new Vector2[4];

	void Start ()
	{
		m_mesh = GetComponent<MeshFilter>().mesh;

		// Two triangles, (0,1,2) and (1,3,2), cover a 3 by 3 unit square from the local origin.
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;
		m_triangles[3] = 1;
		m_triangles[4] = 3;
		m_triangles[5] = 2;

		m_vertices[0] = new Vector3(0,0,0);
		m_vertices[1] = new Vector3(0,3,0);
		m_vertices[2] = new Vector3(3,0,0);
		m_vertices[3] = new Vector3(3,3,0);

		m_uv[0] = new Vector2(0,0);
		m_uv[1] = new Vector2(0,1);
		m_uv[2] = new Vector2(1,0);
		m_uv[3] = new Vector2(1,1);

		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_triangles;
		m_mesh.uv = m_uv;

		Renderer r = GetComponent<Renderer>();
		r.sortingOrder = 147;
		r.sortingLayerName = "FX";

	}

	public bool m_usePublicDis = false;
	public float m_publicDis = 0.05f;
	private float prevD = 0;

	void Update()
	{
		if (m_usePublicDis)
		{
			SetDisplacement(m_publicDis);
		}
	}

    public void SetDisplacement(float d)
    {
    	// prevD starts at 0, so calling with 0 before any other value writes nothing.
    	if (d != prevD)
    	{
    		MeshRenderer r = GetComponent<MeshRenderer>();
	        r.material.SetFloat("_mul", d);
	        // The offset is minus half the multiplier on x and y. For example, d 0.007 gives
	        // (-0.0035, -0.0035).
	        r.material.SetVector("_offset", new Vector4(-d/2,-d/2));       
	        prevD = d;
    	}
    }
}
