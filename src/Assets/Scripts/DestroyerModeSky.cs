/*
 * Builds a quad of m_width by m_height centred on the object, with one colour per corner, and
 * re-applies m_colors every frame so changes to them show at once.
 */
using UnityEngine;

public class DestroyerModeSky : MonoBehaviour
{
    Material m_material;

    Vector3[] m_vertices;
    int[] m_triangles;
    Vector2[] m_uv;

    [SerializeField]
    float m_width = 1.0f;

    [SerializeField]
    float m_height = 1.0f;

    [SerializeField]
    Color[] m_colors = new Color[4];

    Mesh m_mesh;

    void Start()
    {
        m_mesh = gameObject.GetComponent<MeshFilter>().mesh;
        Create();
    }

    void Update()
    {
        // Unity requires the colour array to have the same length as the vertex array, so m_colors
        // must keep exactly four entries.
        m_mesh.colors = m_colors; 
    }
  
    void Create()
    {

        m_vertices = new Vector3[4];
        // The corners run bottom-left, top-left, top-right, bottom-right; m_colors[i] and m_uv[i]
        // belong to vertex i.
        m_vertices[0] = new Vector3(-m_width / 2, -m_height / 2, 0);
        m_vertices[1] = new Vector3(-m_width / 2, m_height / 2, 0);
        m_vertices[2] = new Vector3(m_width / 2, m_height / 2, 0);
        m_vertices[3] = new Vector3(m_width / 2, -m_height / 2, 0);
        m_triangles = new int[6];
        // The triangles 0-1-2 and 0-2-3 split the quad along its bottom-left to top-right
        // diagonal.
        m_triangles[0] = 0;
        m_triangles[1] = 1;
        m_triangles[2] = 2;
        m_triangles[3] = 0;
        m_triangles[4] = 2;
        m_triangles[5] = 3;
        m_uv = new Vector2[4];
        m_uv[0] = new Vector2(0, 0);
        m_uv[1] = new Vector2(0, 1);
        m_uv[2] = new Vector2(1, 1);
        m_uv[3] = new Vector2(1, 0);
        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.uv = m_uv;
        m_mesh.colors = m_colors;
        m_mesh.RecalculateBounds();
    }
}
