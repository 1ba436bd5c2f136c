/*
 * Builds a width-by-height quad centred on the local origin in the XY plane into the object's
 * MeshFilter mesh. Awake adds a missing renderer and filter and caches the mesh; the mesh is
 * filled only when SetWidth or SetHeight runs, each rebuilding vertices, triangles and UVs
 * together.
 */
using UnityEngine;

public class MeshQuad : MonoBehaviour
{

	[SerializeField]
	float m_width = 1f;
	[SerializeField]
	float m_height = 1f;

	Material m_material;
	Vector3[] m_vertices;
	int[] m_triangles;
	Vector2[] m_uv;
	Mesh m_mesh;

	void Awake()
	{
		if(gameObject.GetComponent<MeshRenderer>() == null)
		{
			gameObject.AddComponent<MeshRenderer>();
			gameObject.GetComponent<MeshRenderer>().sharedMaterial = m_material;
		}
		
		if(gameObject.GetComponent<MeshFilter>() == null)
		{
			gameObject.AddComponent<MeshFilter>();
		}

		// Reading .mesh gives this object its own mesh instance, so resizing leaves other objects'
		// meshes alone.
		m_mesh = gameObject.GetComponent<MeshFilter>().mesh;
	}

	void Update()
	{
	}

	//create the mesh need vertices, triangles, uv
	void CreateRenderTextures()
	{
		CraeteVertices();
		CreateTriangles();
		CreateUV();
		m_mesh.vertices = m_vertices;
		m_mesh.triangles = m_triangles;
		m_mesh.uv = m_uv;
		// Bounds are recomputed so culling uses the new size.
		m_mesh.RecalculateBounds();
	}

	void CraeteVertices()
	{
		// Corners go bottom-left, top-left, top-right, bottom-right; the triangles 0-1-2 and 0-2-3
		// and the UVs follow that order.
		m_vertices = new Vector3[4];
		m_vertices[0] = new Vector3(-m_width/2,-m_height/2, 0);
		m_vertices[1] = new Vector3(-m_width/2, m_height/2, 0);
		m_vertices[2] = new Vector3( m_width/2, m_height/2, 0);
		m_vertices[3] = new Vector3( m_width/2, -m_height/2, 0);
	}

	void CreateTriangles()
	{
		m_triangles = new int[6];
		m_triangles[0] = 0;
		m_triangles[1] = 1;
		m_triangles[2] = 2;
		m_triangles[3] = 0;
		m_triangles[4] = 2;
		m_triangles[5] = 3;
	}

	void CreateUV()
	{
		m_uv = new Vector2[4];
		m_uv[0] = new Vector2(0,0);
		m_uv[1] = new Vector2(0,1);
		m_uv[2] = new Vector2(1,1);
		m_uv[3] = new Vector2(1,0);
	}

	public void SetMaterial(Material _mat)
	{
		m_material = _mat;
		gameObject.GetComponent<MeshRenderer>().sharedMaterial = m_material;
	}


	public void SetWidth(float _val){
		m_width = _val;
		this.CreateRenderTextures ();
	}

	public void SetHeight(float _val){
		m_height = _val;
		this.CreateRenderTextures ();
	}

}
