/*
 * Builds and animates one ray as a strip mesh from a start point to a ragdoll part. Each Draw
 * rebuilds a row of points along local x in a parent object rotated to face the target. It then
 * adds and advances waves that lift points in y, smooths them, and turns the points into a
 * triangle strip with two vertices per point, tinted by alpha. Init must run first to create the
 * parent object, renderer and mesh. SetTarget starts drawing, Reset ends it, and the prespawn flag
 * seeds waves along the whole ray once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class HandRay
{
    [SerializeField]
    [HideInInspector]
    Material m_material;
    Hand m_hand;
    protected RagdollPart m_target;
    protected Vector3 m_targetPos = Vector3.zero;
    protected GameObject m_startPoint;

    [SerializeField]
    [HideInInspector]
    private Color m_debugColor = Color.white;
    [SerializeField]
    [HideInInspector]
    private int m_smoothCount = 1;
    [SerializeField]
    [HideInInspector]
    private float m_segmentLength = 0.1f;
    [SerializeField]
    [HideInInspector]
    private float m_segmentWidth = 0.1f;
    [SerializeField]
    [HideInInspector]
    private float m_heightMin = 1f;
    [SerializeField]
    [HideInInspector]
    private float m_heightMax = 1f;

    [SerializeField]
    [HideInInspector]
    private float m_speedMin = 1f;
    [SerializeField]
    [HideInInspector]
    private float m_speedMax = 1f;

    [SerializeField]
    [HideInInspector]
    private float m_timeToNextWaveMin = 1f;
    [SerializeField]
    [HideInInspector]
    private float m_timeToNextWaveMax = 1f;

    /// <summary>
    /// Ray points in the parent's local space with x along the ray; they are rebuilt every Draw, so
    /// wave shapes persist only through the waves list.
    /// </summary>
    private List<Vector3> m_localPointsInParent = new List<Vector3>();
    /// <summary>
    /// World-space copies of the local points, filled at the end of Draw.
    /// </summary>
    private List<Vector3> m_points = new List<Vector3>();


    private float m_timeToMoveWave = 0.1f;
    private float m_currentTimeToMoveWave = 0f;

    private float m_nextTimeToNextWave = 0.2f;
    /// <summary>
    /// Starts far above any interval so the first CreateWave call spawns a wave at once.
    /// </summary>
    private float m_currentTimeToNextWave = 100f;

    private bool m_needPrespawn = false;

    private GameObject m_parent;

    Vector3[] m_vertices;
    Color[] m_colors;
    int[] m_triangles;
    Vector2[] m_uv;
    MeshFilter m_meshFilter;
    Mesh m_mesh;
    MeshRenderer m_renderer;


    private List<Wave> m_waves = new List<Wave>();
    /// <summary>
    /// A bump travelling along the ray: index is the point it sits on, lerpOffset is its progress
    /// toward the next point in 0..1, and height is its y target, signed for direction.
    /// </summary>
    public class Wave
    {
        int m_index = 0;
        float m_lerpOffset = 0f;
        int m_width = 3;
        float m_maxHeight = 1f;
        float m_height = 1f;
        float m_speed = 1f;
        float m_verticalSpeed = 0.1f;
        public Wave(int index, int width, float maxHeight, float speed, float verticalSpeed)
        {
            m_index = index;
            m_width = width;
            m_maxHeight = maxHeight;
            m_height = m_maxHeight;
            m_speed = speed;
            m_verticalSpeed = verticalSpeed;
        }

        public float maxHeight { get { return m_maxHeight; } }
        public float height { get { return m_height; } set { m_height = value; } }
        public int width { get { return m_width; } }
        public float speed { get { return m_speed; } }
        public int index { get { return m_index; } set { m_index = value; } }
        public float lerpOffset { get { return m_lerpOffset; } set { m_lerpOffset = value; } }
        public float verticalSpeed { get { return m_verticalSpeed; } set { m_verticalSpeed = value; } }
    }

    float m_currentLerpOffset = 0f;

    float m_alpha = 1f;

    public float alpha { get { return m_alpha; } set { m_alpha = value; } }

    public HandRay() { }

    public HandRay(Hand hand, GameObject startPoint)
    {
    }

    public void Init(Hand hand, GameObject startPoint, Color col)
    {
        m_hand = hand;
        m_startPoint = startPoint;

        // The ray mesh lives on its own new scene object, not under the hand.
        m_parent = new GameObject();

        m_parent.name = "Hand ray parent";

        if (m_startPoint != null)
        {
            m_parent.transform.position = m_startPoint.transform.position;
        }

        m_renderer = m_parent.AddComponent<MeshRenderer>();
        // A serialized material takes precedence over the hand's shared ray material.
        if (m_material == null)
        {
            m_renderer.material = m_hand.rayMaterial;
        }
        else
        {
            m_renderer.material = m_material;
        }

        m_renderer.sortingLayerName = "FX";
        m_renderer.sortingOrder = 130;
        m_meshFilter = m_parent.AddComponent<MeshFilter>();

        m_mesh = new Mesh();
        m_meshFilter.mesh = m_mesh;

        m_debugColor = col;
    }

    /// <summary>
    /// With changeFlag false only the target changes; true also makes the next Draw prespawn waves.
    /// </summary>
    public void SetTarget(RagdollPart target, bool changeFlag = true)
    {
        m_target = target;
        if (changeFlag)
        {
            m_needPrespawn = true;
        }
    }


    public void Draw(float _alpha)
    {
        // Nothing is drawn until both Init and SetTarget have run.
        if (m_startPoint == null || m_target == null)
        {
            return;
        }

        m_alpha = _alpha;

        if (m_target != null)
        {
            m_targetPos = m_target.transform.position;
        }

        m_points.Clear();
        m_localPointsInParent.Clear();
        CreatePoints();

        // Prespawning comes after CreatePoints because it needs the current point count.
        if (m_needPrespawn)
        {
            m_needPrespawn = false;
            PrespawnRay();
        }

        // Order matters: waves offset the fresh straight points, smoothing spreads those offsets
        // to neighbours, and the mesh is built from the result.
        CreateWave();
        UpdateWaves();
        SmoothWave(m_smoothCount);
        CreateMesh();

        // World points are taken after the mesh is built, so they reflect this frame's shape.
        for (var i = 0; i < m_localPointsInParent.Count; i++)
        {
            m_points.Add(Vector3.zero);
            m_points[i] = m_parent.transform.TransformPoint(m_localPointsInParent[i]);
        }

    }

    public void Reset()
    {
        // The target guard makes repeated calls do nothing; Hand.Update calls this every frame
        // while the alpha is at zero.
        if (m_target != null)
        {
            m_target = null;
            m_waves.Clear();
            m_mesh.Clear();
        }
    }

    void CreateMesh()
    {
        CreateVert();
        CreateTriangles();
        CreateUV();
        m_mesh.Clear();
        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.colors = m_colors;
        m_mesh.uv = m_uv;
    }

    void CreateVert()
    {
        // Two vertices per point are placed half the width either side along the normal; the first
        // point uses its direction to the second, and every other point uses the direction from
        // its predecessor.
        m_vertices = new Vector3[m_localPointsInParent.Count * 2];
        m_colors = new Color[m_localPointsInParent.Count * 2];
        for (int j = 0; j < m_localPointsInParent.Count; j++)
        {
            Vector3 normal;
            normal = new Vector3();

            Vector3 side;
            side = new Vector3();

            if (j > 0)
            {
                side = m_localPointsInParent[j - 1] - m_localPointsInParent[j];
            }
            else
            {
                side = m_localPointsInParent[j] - m_localPointsInParent[j + 1];
            }

            // Crossing with forward gives the perpendicular in the XY plane.
            normal = Vector3.Cross(side, Vector3.forward);
            float width = m_segmentWidth;
            normal = normal.normalized * width / 2f;


            m_vertices[j * 2] = new Vector3(m_localPointsInParent[j].x + normal.x, m_localPointsInParent[j].y + normal.y);

            m_vertices[j * 2 + 1] = new Vector3(m_localPointsInParent[j].x - normal.x, m_localPointsInParent[j].y - normal.y);


            // Alpha fills every channel, so fading darkens the ray as well as making it
            // transparent.
            m_colors[j * 2] = new Color(m_alpha, m_alpha, m_alpha, m_alpha);
            m_colors[j * 2 + 1] = new Color(m_alpha, m_alpha, m_alpha, m_alpha);

        }

    }

    void CreateTriangles()
    {

        // Each segment has two triangles over vertices 2j, 2j+1, 2j+2 and 2j+3; three points give
        // 12 indices.
        m_triangles = new int[(m_localPointsInParent.Count - 1) * 6];

        for (int j = 0; j < m_localPointsInParent.Count - 1; j++)
        {
            m_triangles[j * 6 + 0] = (j * 2) + 0;
            m_triangles[j * 6 + 1] = (j * 2) + 3;
            m_triangles[j * 6 + 2] = (j * 2) + 1;

            m_triangles[j * 6 + 3] = (j * 2) + 0;
            m_triangles[j * 6 + 4] = (j * 2) + 2;
            m_triangles[j * 6 + 5] = (j * 2) + 3;
        }
    }

    void CreateUV()
    {
        m_uv = new Vector2[m_vertices.Length];
        for (int j = 0; j < m_vertices.Length; j+=2)
        {
            // U rises with the vertex index from 0 toward 1, and V is 0 on one edge and 1 on the
            // other; with 6 vertices, U is 0, 1/3 and 2/3.
            m_uv[j] = new Vector2((float)j / m_vertices.Length, 0);
            m_uv[j+1] = new Vector2((float)j / m_vertices.Length, 1);
        }
    }

    void CreatePoints()
    {
        // With a non-positive segment length the loop below would never shrink the remaining
        // length, so it is skipped.
        if(m_segmentLength <= 0)
        {
            return;
        }

        Vector3 linePoint = m_targetPos - m_startPoint.transform.position;
        float lengthToTarget = linePoint.magnitude;

        // The parent is reset to the start point with no rotation, so points are laid along local
        // x before it is turned.
        m_parent.transform.position = m_startPoint.transform.position;
        m_parent.transform.eulerAngles = Vector2.zero;

        m_localPointsInParent.Add(Vector3.zero);
        int i = 0;
        while(lengthToTarget > 0f)
        {
            if (lengthToTarget > m_segmentLength)
            {
                m_localPointsInParent.Add(new Vector3(i * m_segmentLength, 0f, 0f));
                i++;
                lengthToTarget -= m_segmentLength;
            }
            else
            {
                if(m_localPointsInParent.Count == 0)
                {
                    m_localPointsInParent.Add(new Vector3(lengthToTarget, 0f, 0f));
                }
                else
                {
                    m_localPointsInParent.Add(new Vector3(m_localPointsInParent[m_localPointsInParent.Count-1].x + lengthToTarget, 0f, 0f));
                }
                lengthToTarget = 0f;
            }
        }

        // Rotating the parent to face the target turns the local x row into a line toward it.
        m_parent.transform.right = linePoint;
    }

    void PrespawnRay()
    {
        // Seeds one wave per ten points at indices 7, 17, 27 and so on; 35 points give three
        // waves, each with a random sign, height, speed and vertical speed.
        int wavesCount = Mathf.FloorToInt(m_localPointsInParent.Count/10);
        for (var i = 0; i < wavesCount; i++)
        {
            int multy = Random.Range(0, 100) > 50 ? 1 : -1;
            float speed = Random.Range(m_speedMin, m_speedMax);


            Wave wave = new Wave((i+1)*10 - 3,
                                 1,
                                 Random.Range(m_heightMin, m_heightMax) * multy,
                                 speed,
                                 Random.Range(0.1f, 0.5f));
            m_waves.Add(wave);
        }
    }

    void UpdateWaves()
    {
        for (var i = 0; i < m_waves.Count; i++)
        {

            // The factor 60 makes speed a per-sixtieth-of-a-second rate; each time the offset
            // reaches 1, the wave steps to the next point.
            m_waves[i].lerpOffset += m_waves[i].speed * Time.deltaTime * 60;
            if(m_waves[i].lerpOffset >= 1)
            {
                m_waves[i].lerpOffset = 0;
                m_waves[i].index++;
            }

            // Waves that reach the last point are removed, and i-- keeps the loop from skipping
            // the wave that shifts into this slot.
            if(m_waves[i].index >= m_localPointsInParent.Count - 1)
            {
                m_waves.RemoveAt(i);
                i--;
            }
            else
            {
                // Near the start, height scales with index up to the start-fade boundary: with 50
                // points and offset 0.2, a wave at index 5 gets half its maximum.
                if(m_waves[i].index < m_localPointsInParent.Count * m_hand.startFadeOffset)
                {
                    float currWave = m_waves[i].index;
                    float startFade = m_localPointsInParent.Count * m_hand.startFadeOffset;

                    m_waves[i].height = m_waves[i].maxHeight * (currWave / startFade);

                }
                else if (m_waves[i].index > m_localPointsInParent.Count * m_hand.endFadeOffset )
                {
                    float currWave = (m_waves[i].index - m_localPointsInParent.Count * m_hand.endFadeOffset);
                    float endFade = (m_localPointsInParent.Count - m_localPointsInParent.Count * m_hand.endFadeOffset);

                    // Past the end-fade boundary, height is multiplied each frame by a factor that
                    // falls toward zero at the last point.
                    m_waves[i].height = m_waves[i].height * (1f - currWave / endFade);
                }
                else
                {
                    // Between the fade zones, height moves by verticalSpeed per sixtieth of a
                    // second, and the direction flips once its magnitude reaches the maximum.
                    m_waves[i].height -= m_waves[i].verticalSpeed * Time.deltaTime * 60f;
                    if (Mathf.Abs(m_waves[i].height) >= Mathf.Abs(m_waves[i].maxHeight))
                    {
                        m_waves[i].verticalSpeed *= -1;
                    }
                }

                Vector3 newPos = m_localPointsInParent[m_waves[i].index];
                // The point under the wave moves toward the wave height as lerpOffset grows, while
                // the previous point lerps with the inverse offset, so the bump slides between
                // points.
                newPos.y = Mathf.Lerp(newPos.y, m_waves[i].height, m_waves[i].lerpOffset);
                m_localPointsInParent[m_waves[i].index] = newPos;


                // Keeps the trailing lerp off point 0, so the ray stays anchored at its start.
                if (m_waves[i].index > 1)
                {
                    newPos = m_localPointsInParent[m_waves[i].index - 1];
                    newPos.y = Mathf.Lerp(newPos.y, m_waves[i].height, (1f - m_waves[i].lerpOffset));
                    m_localPointsInParent[m_waves[i].index - 1] = newPos;
                }
            }
        }
    }

    void CreateWave()
    {
        // New waves start at index 1, which must lie below the last index for them to survive the
        // first UpdateWaves.
        if (m_localPointsInParent.Count <= 2)
        {
            return;
        }

        m_currentTimeToNextWave += Time.deltaTime;
        if (m_currentTimeToNextWave >= m_nextTimeToNextWave)
        {
            m_nextTimeToNextWave = Random.Range(m_timeToNextWaveMin, m_timeToNextWaveMax);
            m_currentTimeToNextWave = 0;

            int multy = Random.Range(0, 100) > 50? 1: -1;
            float speed = Random.Range(m_speedMin, m_speedMax);

            Wave wave = new Wave( 1,
                                  1,
                                 Random.Range(m_heightMin, m_heightMax) * multy,
                                 speed,
                                 Random.Range(0.1f, 0.5f));
            m_waves.Add(wave);
            // The new wave's point jumps straight to full height so the wave shows at once.
            Vector3 newWavePos = m_localPointsInParent[wave.index];
            newWavePos.y = wave.maxHeight;
            m_localPointsInParent[wave.index] = newWavePos;

        }


    }

    void SmoothWave(int iteration = 1)
    {
        for (int iter = 0; iter < iteration; iter++)
        {
            for (int i = 1; i < m_localPointsInParent.Count-1; i++)
            {
                // Averaging runs in place, so each point uses its already smoothed predecessor,
                // and the end points never move; y values 0, 3, 0, 0 become 0, 1, 1/3, 0.
                m_localPointsInParent[i] = (m_localPointsInParent[i - 1] + m_localPointsInParent[i] + m_localPointsInParent[i + 1]) / 3;
            }
        }
    }
}

public class HandSubRay:HandRay
{
    public HandSubRay(Vector3 startPoint, Vector3 endPoint)
    {
        
    }

    public void NewStartPos(Vector3 startPoint)
    {
        // Moves the start-point object in its parent's local space, so m_startPoint must already
        // be set through Init.
        m_startPoint.transform.localPosition = startPoint;
    }

}
