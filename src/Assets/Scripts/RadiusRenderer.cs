/*
 * Rebuilds a flat ring mesh every frame on this object's MeshFilter, with radius m_radius1 and
 * thickness m_radius2, spanning DEGREES_TO_DRAW degrees. Setup places inner and outer vertex pairs
 * along the arc and stitches them into a triangle strip, then Draw loads them into the mesh.
 */
using UnityEngine;

public class RadiusRenderer : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
    private float DEGREES_TO_DRAW = 360.0f;
    const int DOTS_COUNT = 50;
    private float DEGREES_OFFSET;
    public float m_radius1 = 2.0f;
    float m_radius2 = 0.04f;

    int m_vertCount;
    Vector3[] vertices;
    Vector3[] normals;
    Color[] colors;
    int[] indexes;

    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
	void Update()
    {
        // A zero or negative radius leaves the last built mesh in place.
        if (m_radius1 <= 0)
            return;

        Setup();
        Draw();
    }

    void Draw()
    {
        Mesh m = GetComponent<MeshFilter>().mesh;
        // Clear the mesh:
        m.Clear();

        m.vertices = vertices;
        m.triangles = indexes;
    }

    void Setup()
    {
        // Two vertices per dot: even indexes lie on the inner edge and odd ones on the outer edge.
        m_vertCount = (DOTS_COUNT * 2);
        vertices = new Vector3[m_vertCount];
        colors = new Color[m_vertCount];
        normals = new Vector3[m_vertCount];
        indexes = new int[m_vertCount * 3]; // * 3 - треугольники
        float currDegree = DEGREES_OFFSET;
        // E.g. 360 degrees over 50 dots gives a 7.2 degree step.
        float degreesAdd = DEGREES_TO_DRAW / DOTS_COUNT;

        GetComponent<Renderer>().sortingLayerName = "FX";
        GetComponent<Renderer>().sortingOrder = 6;

        for(int i = 0; i < m_vertCount; i += 2)
        {
            float x = Mathf.Cos(currDegree / 180 * Mathf.PI);
            float y = Mathf.Sin(currDegree / 180 * Mathf.PI);
            Vector3 point1 = new Vector3(x * m_radius1, y * m_radius1, 0);
            Vector3 point2 = new Vector3(x * (m_radius1 + m_radius2), y * (m_radius1 + m_radius2), 0);

            vertices[i] = point1;
            vertices[i + 1] = point2;

            colors[i] = new Color();
            colors[i + 1] = new Color();

            normals[i] = new Vector3();
            normals[i + 1] = new Vector3();

            currDegree += degreesAdd;
        }

        int j = 0;
        for(int i = 0; i < m_vertCount; i++)
        {
            int next = i + 1;
            int nextNext = i + 2;

            // For a full circle, the last triangles wrap to vertices 0 and 1 and close the ring;
            // for a partial arc, they collapse onto the last vertex, leaving the arc open.
            if (next >= m_vertCount)
                next = DEGREES_TO_DRAW < 360 ? m_vertCount - 1 : next - m_vertCount;

            if (nextNext >= m_vertCount)
                nextNext = DEGREES_TO_DRAW < 360 ? m_vertCount - 1 : nextNext - m_vertCount;

            // Even and odd triangles swap their first two indexes so that all triangles along the
            // strip keep the same winding.
            if ( i % 2  > 0)
            {
                indexes[j] = i;
                indexes[j + 1] = next;
                indexes[j + 2] = nextNext;
            }
            else
            {
                indexes[j + 1] = i;
                indexes[j] = next;
                indexes[j + 2] = nextNext;
            }
            j += 3;
        }
    }

    public void SetDegreToDraw(float _val)
    {
        // Clamps to 0 to 360; only a value below 360 makes Setup leave the ring open.
        if (_val < 0)
            _val = 0;
        if (_val > 360)
            _val = 360;

        DEGREES_TO_DRAW = _val;
    }
}
