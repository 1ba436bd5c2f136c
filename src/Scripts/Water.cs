/*
 * Builds and animates a square body of water and handles everything that enters it. CreateCirle
 * sizes the shared vertex, UV and triangle arrays from the vertex gap. CreateQuad then lays the
 * same number of points around a square's perimeter with a center point last, optionally rounds
 * the corners, and keeps a rest copy. CreateWave seeds per-point wave heights, which MoveWavesNew
 * scrolls around the outline by pushing each point outward from the center, while SetBorderMesh
 * and UpdateBorderMesh build and refresh two ring meshes along the edge. The 2D trigger callbacks
 * pass buoyancy, drag, splashes and in-water flags to the parent WaterPool and to the entering
 * objects, and shader parameters carry the texture scroll and the blood tint.
 */
using UnityEngine;
using System.Collections.Generic;

public class Water : MonoBehaviour
{
    /// <summary>
    /// Tesla rays currently inside the trigger: added on enter, removed on exit during play, and
    /// polled each frame by UpdateTesla.
    /// </summary>
    private List<TeslaRay> m_arrTesla = new List<TeslaRay>();
    private Mesh m_mesh;
	private Mesh m_borderMesh;
    private Mesh m_borderMesh2;
    private WaterPool m_waterPool;
    private Material m_waterMaterial;
    private Material m_borderMaterial1;
    private Material m_borderMaterial2;
    private Game m_game;

    /// <summary>
    /// Perimeter distance between neighbouring points in CreateQuad: the square's 4 * m_size
    /// perimeter divided by m_vertexCoint, e.g. 12 / 120 = 0.1 for size 3.
    /// </summary>
    private float m_step;

    /// <summary>
    /// Live outline points around the square, with the center point stored last at index
    /// m_vertexCoint; every radial calculation measures from that last element.
    /// </summary>
    private Vector3[] m_quadVert;
    /// <summary>
    /// Rest positions copied at the end of CreateQuad; MoveWavesNew measures from these, so wave
    /// offsets never build up from frame to frame.
    /// </summary>
    private Vector3[] m_quadVertStatic;

	/// <summary>
	/// Number of perimeter points, floor(360 / m_degreBetweenVetrex), which is 120 for the default
	/// 3; arrays sized from it hold one extra slot for the center.
	/// </summary>
	private int m_vertexCoint;

    /// <summary>
    /// Vertices of the main mesh; MoveWavesNew copies m_quadVert into it before handing it to
    /// m_mesh.
    /// </summary>
    private Vector3[] m_vertices;

	// triangles of main mesh
	private int[] m_triangles;

    private Vector2[] m_uv;

    private Color[] m_colors;

    private Vector3[] m_circleVert;
	
	// gap between vertexes;
	private float m_degreBetweenVetrex = 3f;
	
	// cornet Offset
	private float m_cornerOffset = 0.3f;
	
	/// <summary>
	/// Side length of the square in local units; Init overwrites it.
	/// </summary>
	private float m_size = 3f;
	
	// waves
	private float m_waveMin = 0.7f;
    private float m_waveMax = 1f;
    private float m_waveCount = 11;
    /// <summary>
    /// One wave height per perimeter point (m_vertices.Length - 1 entries), added to that point's
    /// distance from the center; zero except where peaks are seeded or written.
    /// </summary>
    private float[] m_wavesLenght;
    /// <summary>
    /// Fraction from 0 to 1 of the way between one wave slot and the next; reaching 1 advances
    /// m_indexOffset.
    /// </summary>
    private float m_currentLerpOffset = 0;
    /// <summary>
    /// How many slots the wave pattern has been shifted around the outline.
    /// </summary>
    private int m_indexOffset = 0;
    [Range(0, 1)]
    [SerializeField]
    private float m_speed = 1f;

    /// <summary>
    /// Scratch vector shared by MoveWavesNew and UpdateBorderMesh; each loop pass overwrites it
    /// fully before using it.
    /// </summary>
    private Vector3 m_dist = new Vector3();

    /// <summary>
    /// Direction and length from the center to each rest point, filled on the first MoveWavesNew
    /// call and reused afterwards.
    /// </summary>
    private Vector3[] m_staticVertDist;
    private float[] m_staticDistLen;

    private List<float> m_nextWave = new List<float>(10);

    /// <summary>
    /// Direction and length from the center to each outline point, cached on the first
    /// UpdateBorderMesh call for either border.
    /// </summary>
    private Vector3[] m_borderDist;
    private float[] m_borderLen;

	// border
	private float m_borderWidth = 0.9f;
	/// <summary>
	/// Outward scale for the second border ring; the first ring uses m_borderWidth plus the wave
	/// height instead.
	/// </summary>
	private float m_borderWidth2 = 1.015f;
    private Vector3[] m_borderVertices;
	private int[] m_borderTriangles;
    private Vector2[] m_borderUV;
	
	[SerializeField][Range(0, 1)]
    private float m_waterSpeed = 0.1f;
    /// <summary>
    /// Only x is used: it accumulates the water texture scroll sent to the shader.
    /// </summary>
    private Vector2 m_textureOffste = new Vector2(0, 0);

    public void Init(float size)
    {
        m_size = size;
        m_game = Game.instance;
        // Falls back to finding the object named Game when the static instance is not set.
        if (m_game == null)
        {
            m_game = GameObject.Find("Game").GetComponent<Game>();
        }
        // The WaterPool must sit on the parent object; the trigger callbacks route forces,
        // slowdown and splashes through it.
        m_waterPool = transform.parent.gameObject.GetComponent<WaterPool>();

        // inkiskator mode
        if (GameMode.GetGameMode() == GameMode.M_NONE)
        {
            // Only in this mode, the trigger box is sized 27 wide and size tall, centered at
            // (size/2, size/2), and the object is lowered by size; for size 3 the center is (1.5,
            // 1.5) and the object sits at y = -3.
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            box.size = new Vector2(27, size);
            box.offset = new Vector2(size / 2, size / 2);
            transform.localPosition = new Vector3(0, -size, 0);
            
        }
    }

    void Update ()
	{
        UpdateTesla();
	}
    public void SetInMouse(bool val)
    {
    }

    /// <summary>
    /// Lays m_vertexCoint points at equal perimeter spacing clockwise around a square whose top
    /// edge starts at the origin, then adds a center point. It relies on CreateCirle having set
    /// m_vertexCoint and allocated m_uv. The UVs map each point into 0..1 across the square.
    /// </summary>
    private void CreateQuad()
    {
        m_quadVert = new Vector3[m_vertexCoint + 1];
        m_quadVertStatic = new Vector3[m_vertexCoint + 1];
        m_step = (m_size * 4) / (float)m_vertexCoint;

      
        for (int i = 0; i < m_quadVert.Length; i++)
        {
            m_quadVert[i].x = m_step * i;
            m_quadVert[i].y = 0;
            m_uv[i] = new Vector2(m_quadVert[i].x / m_size, 0);
        }
        // Folds the straight run onto the square: 0..size stays on the top edge, size..2*size runs
        // down the right side, 2*size..3*size runs left along the bottom, and the rest runs up the
        // left side. For size 3 and step 0.1, point 45 at 4.5 becomes (3, -1.5) with UV (1, 0.5),
        // and point 75 becomes (1.5, -3). The center slot is skipped here and set below.
        for (int i = 0; i < m_quadVert.Length - 1; i++)
        {
            if (m_quadVert[i].x > m_size && m_quadVert[i].x <= m_size * 2)
            {
                m_quadVert[i].y -= (m_quadVert[i].x - m_size);
                m_quadVert[i].x = m_size;

                m_uv[i] = new Vector2(1, -m_quadVert[i].y / m_size);
            }
            else if (m_quadVert[i].x > m_size * 2 && m_quadVert[i].x <= m_size * 3)
            {
                m_quadVert[i].y -= m_size;
                m_quadVert[i].x = m_size - (m_quadVert[i].x - (m_size * 2));

                m_uv[i] = new Vector2(m_quadVert[i].x / m_size, 1);
            }
            else if (m_quadVert[i].x > m_size * 3)
            {
                m_quadVert[i].y -= m_size - (m_quadVert[i].x - (m_size * 3));
                m_quadVert[i].x = 0;

                m_uv[i] = new Vector2(0, -m_quadVert[i].y / m_size);
            }
        }
        // small hole
        m_quadVert[m_vertexCoint] = new Vector3(m_size / 2, -m_size / 2);
        m_uv[m_vertexCoint] = new Vector3(0.5f, 0.5f);

        // Corner rounding is skipped in the M_NONE mode, the same mode in which Init reshapes the
        // collider.
        if (GameMode.GetGameMode() != GameMode.M_NONE)
        {
            SmoothQuad();
        }
        // Shifts every point up by size so the square spans y from 0 to size, then records the
        // rest copy; doing this after smoothing keeps both copies the same.
        for (int i = 0; i < m_quadVert.Length; i++)
        {
            m_quadVert[i].y += m_size;
            m_quadVertStatic[i] = m_quadVert[i];
        }
       
    }
    
	private void CreateCirle()
	{
		// With the default 3-degree gap this gives 120 perimeter points; the vertex, color and UV
		// arrays get one more slot for the center, and the fan needs three indices per point.
		m_vertexCoint = Mathf.FloorToInt(360f /  m_degreBetweenVetrex);
		m_vertices = new Vector3[m_vertexCoint + 1];
        m_circleVert = new Vector3[m_vertexCoint + 1];
		
		m_triangles = new int[m_vertexCoint * 3];


        m_colors = new Color[m_vertices.Length];
        m_uv = new Vector2[m_vertices.Length];
        // The center vertex is red and sits at the middle of the texture; all other colors keep
        // their default value.
        m_colors[m_colors.Length-1] = Color.red;
        m_uv[m_uv.Length - 1] = new Vector2(0.5f, 0.5f);
        float angle = 60f;
		// Fills m_circleVert with points on a circle of radius 0.5 around the origin; SmoothQuad
		// reads its length.
		for (int i = 0; i < m_vertexCoint; i++) 
		{
			float x = Mathf.Cos(i * 2 * Mathf.PI / m_vertexCoint);
			float y = Mathf.Sin(i * 2 * Mathf.PI / m_vertexCoint);
			
            Vector3 pos = new Vector3(x * 1f / 2, y * 1f / 2, 0);

            m_circleVert[i] = pos;

            
            angle += m_degreBetweenVetrex;
			
		}			

        
        // create triangles
        for(int i = 0; i < m_vertexCoint; i++)
		{
			// Builds a fan in which each triangle joins point i+1 (wrapping to 0 after the last),
			// the center at index m_vertexCoint, and point i; for 120 points the last triangle is
			// (0, 120, 119).
			m_triangles[i * 3] = (i + 1) % (m_vertexCoint);
			m_triangles[i * 3 + 1] = m_vertexCoint;
            m_triangles[i * 3 + 2] = i;
		}


        
	}

    /// <summary>
    /// Rounds the square's corners by averaging neighbouring outline points. The working copy is a
    /// quarter longer than the outline, so the start of the outline repeats after its end: with 120
    /// points, verts[120..149] hold points 0..29, which lets the averaging run across the seam.
    /// </summary>
    private void SmoothQuad()
    {
        Vector3[] verts = new Vector3[m_vertexCoint + m_vertexCoint /4];
        for (int i = 0; i < verts.Length; i++)
        {
            int ind = i;
            if (ind >= m_quadVert.Length - 1)
            {
                ind -= m_quadVert.Length - 1;
            }

            verts[i] = m_quadVert[ind];
        }

        // Five passes of a five-point moving average, done in place; the first two and last three
        // entries are never averaged and only feed their neighbours.
        for (int iteration = 0; iteration < 5; iteration++)
        {
            for (int i = 2; i < verts.Length - 3; i++)
            {
                verts[i] = (verts[i - 2] + verts[i - 1] + verts[i] + verts[i + 1] + verts[i + 2]) / 5;
            }
        }

        // Points near the start were not smoothed from both sides, so they take the smoothed
        // wrapped copies instead: with 121 slots, points 0..14 come from verts[120..134]. The
        // remaining points come straight from verts, and the center slot is left unchanged.
        for (int i = 0; i < m_circleVert.Length / 8; i++)
        {
            m_quadVert[i] = verts[m_vertices.Length - 1 + i];
        }
        for (int i = m_circleVert.Length / 8; i < m_circleVert.Length - 1; i++)
        {
            m_quadVert[i] = verts[i];
        }
        
    }

    /// <summary>
    /// Applies the same five-point in-place average to the wave heights for the given number of
    /// passes, with no wrap, so the first two and last three heights stay as they are.
    /// </summary>
    private void Smooth(int _iteration)
    {
        for (int iteration = 0; iteration < _iteration; iteration++)
        {
            for (int i = 2; i < m_wavesLenght.Length - 3; i++)
            {
                m_wavesLenght[i] = (m_wavesLenght[i - 2] + m_wavesLenght[i - 1] + m_wavesLenght[i] + m_wavesLenght[i + 1] + m_wavesLenght[i + 2]) / 5;
            }
        }
    }

    /// <summary>
    /// Resets all wave heights to zero and places 11 random peaks between 0.7 and 1 at every tenth
    /// slot, indices 10 through 110; with 120 slots the highest index stays in range. m_vertices
    /// must be allocated first.
    /// </summary>
    private void CreateWave()
    {
        m_wavesLenght = new float[m_vertices.Length - 1];
        for (int i = 0; i < m_waveCount; i++)
        {
            float end = Random.Range(m_waveMin, m_waveMax);
            Random.Range(0, 100);

            m_wavesLenght[10 + 10 * i] = end;
        }
    }

    /// <summary>
    /// Scrolls the wave pattern around the outline and rebuilds each point as center + direction *
    /// (rest distance + wave height). The first call caches directions and distances from the rest
    /// copy and later calls reuse them, so CreateQuad must run before the first call. The mesh
    /// receives m_vertices even when m_speed is zero.
    /// </summary>
    private void MoveWavesNew()
    {
        bool firstCreate = false;
        if (m_staticDistLen == null)
        {
            m_staticVertDist = new Vector3[m_quadVertStatic.Length];
            m_staticDistLen = new float[m_quadVertStatic.Length];
            firstCreate = true;
        }

        if (m_speed > 0)
        {
            // Progress scales with the game's time speed; each time it reaches 1 it restarts at 0
            // and the pattern shifts by one slot.
            m_currentLerpOffset += m_speed * m_game.m_timeSpeed;
            if (m_currentLerpOffset >= 1)
            {
                m_currentLerpOffset = 0;

                m_indexOffset++;
            }

            if (m_indexOffset >= m_wavesLenght.Length - 1)
            {
                m_indexOffset -= m_wavesLenght.Length - 1;
            }

            int firstInd = 0;
            int secondInd = 0;
            // Each point samples the height at its own index minus the shift, and at the slot
            // before that, adding the outline length to negative indices. With shift 3 and 120
            // points, point 2 reads slots 119 and 118. Lerping toward the earlier slot means the
            // value at progress 1 equals what the next shift gives at progress 0, so the motion
            // stays continuous.
            for (int i = m_quadVert.Length - 2; i >= 0; i--)
            {
                firstInd = i - m_indexOffset;
                secondInd =  (i - 1) - m_indexOffset;
                 

                if (secondInd < 0)
                {
                    secondInd += m_quadVert.Length - 1;
                }
                if (firstInd < 0)
                {
                    firstInd += m_quadVert.Length - 1;
                }

                float dist = 0;
                if (firstCreate)
                {
                    m_dist.x = m_quadVertStatic[i].x - m_quadVertStatic[m_quadVert.Length - 1].x;
                    m_dist.y = m_quadVertStatic[i].y - m_quadVertStatic[m_quadVert.Length - 1].y;
                    dist = m_dist.magnitude;
                    m_dist.Normalize();

                    m_staticDistLen[i] = dist;
                    m_staticVertDist[i] = m_dist;
                }
                else
                {
                    dist = m_staticDistLen[i];
                    m_dist = m_staticVertDist[i];
                }
                    
                float lerpVal = Mathf.Lerp(m_wavesLenght[firstInd], m_wavesLenght[secondInd], m_currentLerpOffset);

                dist += lerpVal;
                m_dist *= dist;
                // The center is the last element of m_quadVert, which this loop never writes, so
                // it stays at its rest position.
                m_dist += m_quadVert[m_quadVert.Length - 1];

               
                m_quadVert[i] = m_dist;
            }
            for (int i = 0; i < m_quadVert.Length; i++)
            {
                m_vertices[i] = m_quadVert[i];
            }
        }
        m_mesh.vertices = m_vertices;
        m_mesh.RecalculateBounds();
    }

    /// <summary>
    /// Writes a full-height peak of 1 at slot -m_indexOffset, wrapped by the height count minus
    /// one: shift 0 gives slot 0, and shift 5 with 120 heights gives slot 114.
    /// </summary>
    private void CreateNextWave()
    {
        int a = -m_indexOffset;
        if (a < 0)
        {
            a += m_wavesLenght.Length - 1;
        }
        m_wavesLenght[a] = 1;
    }

    /// <summary>
    /// Moves one of the two ring meshes to follow the current outline and leaves the triangles and
    /// UVs from SetBorderMesh untouched, so SetBorderMesh must have run for that ring first. One
    /// side of the ring stays on each outline point, and the other side is placed along the line
    /// from the center.
    /// </summary>
    private void UpdateBorderMesh(int _BorderIndex)
    {
        bool firstCreate = false;

        if (m_borderDist == null)
        {
            firstCreate = true;
            m_borderDist = new Vector3[m_quadVert.Length];
            m_borderLen = new float[m_quadVert.Length];
        }

        Vector3 firstVertex = new Vector3();
        float len = 0;
        for (int i = 0; i < m_quadVert.Length - 1; i++)
        {
            firstVertex = m_quadVert[i];
            // The cached directions and lengths come from whatever outline exists on the first
            // call for either ring, and both rings share them.
            if (firstCreate)
            {
                 m_dist.x = m_quadVert[i].x - m_quadVert[m_quadVert.Length - 1].x;
                m_dist.y = m_quadVert[i].y - m_quadVert[m_quadVert.Length - 1].y;
                len = m_dist.magnitude;
                m_dist.Normalize();

                m_borderDist[i] = m_dist;
                m_borderLen[i] = len;
            }
            else
            {
                 m_dist = m_borderDist[i];
                len = m_borderLen[i];
            }

            // Ring 1 uses the cached values: 0.9 of the distance plus that point's unshifted wave
            // height. Ring 2 recomputes from the live outline on every call and sits 1.5% beyond
            // it.
            if (_BorderIndex == 1)
            {
                m_dist *= (len * m_borderWidth) + m_wavesLenght[i];
            }
            else
            {
                m_dist.x = m_quadVert[i].x - m_quadVert[m_quadVert.Length - 1].x;
                m_dist.y = m_quadVert[i].y - m_quadVert[m_quadVert.Length - 1].y;
                len = m_dist.magnitude;
                m_dist.Normalize();
                m_dist *= (len * m_borderWidth2);
            }

            m_dist += m_quadVert[m_quadVert.Length - 1];

            // The two rings keep the outline point and the offset point in swapped slots, matching
            // the layout SetBorderMesh builds for each ring.
            if (_BorderIndex == 1)
            {
                m_borderVertices[i * 2] = firstVertex;
                m_borderVertices[i * 2 + 1] = m_dist;

            }
            else
            {
                m_borderVertices[i * 2 + 1] = firstVertex;
                m_borderVertices[i * 2] = m_dist;
            }
        }

        if (_BorderIndex == 1)
        {
            m_borderMesh.vertices = m_borderVertices;
            m_borderMesh.RecalculateBounds();
        }
        else
        {
            m_borderMesh2.vertices = m_borderVertices;
            m_borderMesh2.RecalculateBounds();
        }
    }

    /// <summary>
    /// Builds one ring mesh from scratch: two vertices per outline point (the center is excluded),
    /// their UVs, and a triangle strip closed on itself. With 120 points that is 240 vertices and
    /// 720 indices, or 240 triangles. Both rings share the m_borderVertices field, which is
    /// reallocated on each call, so UpdateBorderMesh writes into the array from the latest call.
    /// </summary>
    private void SetBorderMesh(int _BorderIndex)
	{
        m_borderVertices = new Vector3[m_vertices.Length * 2 - 2];
        m_borderTriangles = new int[m_triangles.Length * 2];
        m_borderUV = new Vector2[m_borderVertices.Length];

        Vector3 firstVertex, secondVertex = new Vector3();
        float len = 0;
        for (int i = 0; i < m_quadVert.Length - 1; i++)
        {
            firstVertex = m_quadVert[i];
            secondVertex = m_quadVert[i] - m_quadVert[m_quadVert.Length - 1];
            len = secondVertex.magnitude;
            secondVertex.Normalize();
             
            if (_BorderIndex == 1)
            {
                secondVertex *= (len * m_borderWidth) + m_wavesLenght[i];
            }
            else
            {
                secondVertex *= (len * m_borderWidth2);
            }

            secondVertex += m_quadVert[m_quadVert.Length - 1];

            if (_BorderIndex == 1)
            {
                m_borderVertices[i * 2] = firstVertex;
                m_borderVertices[i * 2 + 1] = secondVertex;

            }
            else
            {
                m_borderVertices[i * 2 + 1] = firstVertex;
                m_borderVertices[i * 2] = secondVertex;
            }

            // Outline-side vertices reuse the main mesh UV; the other side's UV is that UV scaled
            // by 0.9 toward the texture origin, for both rings.
            m_borderUV[i * 2] = m_uv[i];
            m_borderUV[i * 2 + 1] = m_uv[i] * m_borderWidth;
        }

        // The first loop pass overwrites these three entries with the same values.
        m_borderTriangles[0] = 1;
        m_borderTriangles[1] = 0;
        m_borderTriangles[2] = 2;


        // Strip over consecutive vertices: even steps emit (i+1, i, i+2) and odd steps emit (i,
        // i+1, i+2), alternating the order so the winding stays consistent. With 121 slots the
        // bound is 30 * 4 * 2 - 2 = 238 triangles, which leaves two for the seam.
        for (int i = 0; i < (m_quadVert.Length/4) * 4 * 2 - 2; i++)
        {
            if (i % 2 == 0)
            {
                m_borderTriangles[i * 3] = i + 1;
                m_borderTriangles[i * 3 + 1] = i;
                m_borderTriangles[i * 3 + 2] = i + 2;
            }
            else
            {
                m_borderTriangles[i * 3] = i;
                m_borderTriangles[i * 3 + 1] = i + 1;
                m_borderTriangles[i * 3 + 2] = i + 2;
            }
        }
        // The last two triangles join the final pair (238 and 239 for 240 vertices) back to the
        // first pair (0 and 1), closing the ring.
        m_borderTriangles[m_borderTriangles.Length - 6] = 1;
        m_borderTriangles[m_borderTriangles.Length - 5] = m_borderVertices.Length - 1;
        m_borderTriangles[m_borderTriangles.Length - 4] = m_borderVertices.Length - 2;
        m_borderTriangles[m_borderTriangles.Length - 3] = 0;
        m_borderTriangles[m_borderTriangles.Length - 2] = 1;
        m_borderTriangles[m_borderTriangles.Length - 1] = m_borderVertices.Length - 2;

        // Vertices are set before triangles, so every triangle index already refers to an existing
        // vertex when the triangles are assigned.
        if (_BorderIndex == 1)
        {
            m_borderMesh.vertices = m_borderVertices;
            m_borderMesh.triangles = m_borderTriangles;
            m_borderMesh.uv = m_borderUV;
            m_borderMesh.RecalculateBounds();
        }
        else
        {
            m_borderMesh2.vertices = m_borderVertices;
            m_borderMesh2.triangles = m_borderTriangles;
            m_borderMesh2.uv = m_borderUV;
            m_borderMesh2.RecalculateBounds();
        }
		
	}

    /// <summary>
    /// Runs on every physics step while a collider overlaps the water. Players and goblins get the
    /// pool's in-water force at factor 1 and bombs at 1.5, and bomb drag and in-water flags are
    /// reapplied on each step. Goblin colliders sit on a child, so the body and the Goblin
    /// component are read from the parent.
    /// </summary>
    private void OnTriggerStay2D(Collider2D _collider)
    {
        if (_collider.tag == "Player")
        {
            m_waterPool.AddForcePartsInWater(_collider.gameObject.GetComponent<Rigidbody2D>(), 1f);
        }
        else if (_collider.tag == "hm_bomb")
        {
            m_waterPool.AddForcePartsInWater(_collider.gameObject.GetComponent<Rigidbody2D>(), 1.5f);
            _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0.5f;
            _collider.gameObject.GetComponent <HM_Bomb>().SetInWater(true);
        }
        else if (_collider.gameObject.tag == "water_fish")
        {
            // Fish and goblins get SetInWater only while their flag is false, so repeated steps
            // don't repeat the call.
            Fish fish = _collider.gameObject.GetComponent<Fish>();
            if (fish.inWater == false)
            {
                fish.SetInWater(true);
            }
        }
        else if (_collider.gameObject.tag == "goblin")
        {
            
           if(_collider.transform.parent.GetComponent<Rigidbody2D>() != null)
            {
                m_waterPool.AddForcePartsInWater(_collider.transform.parent.GetComponent<Rigidbody2D>(), 1f);
            }
            Goblin goblin = _collider.transform.parent.GetComponent<Goblin>();
            if (goblin.inWater == false)
            {
                goblin.SetInWater(true);
            }
        }
    }

    /// <summary>
    /// Handles first contact: most bodies get a splash and a drag of 0.5, and players are also
    /// slowed, marked as in water and linked to this pool through their ragdoll.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.tag == "Player")
        {
            Rigidbody2D rig = _collider.gameObject.GetComponent<Rigidbody2D>();
            RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();

            m_waterPool.SpeedDownInWater(rig, true);
            m_waterPool.CreateSplash(rig, true);
            part.EnterWater();
            part.GetRagdoll().SetWater(m_waterPool);
            // A living part of type 1 also turns on the underwater sound and the air effect; on
            // exit, type 1 turns them off without checking whether it is alive.
            if (part.GetPartType() == 1 && part.isDead == false)
            {
                SoundManager.UnderwaterEffect(true);
                part.WaterAirFX(true);
            }
        }
        else if (_collider.gameObject.tag == "tesla_ray")
        {
            // Rays are tracked while inside so UpdateTesla can electrify the water.
            m_arrTesla.Add(_collider.gameObject.GetComponent<TeslaRay>());
        }
        else if (_collider.gameObject.tag == "water_fish")
        {
            _collider.gameObject.GetComponent<Fish>().SetInWater(true);
            Rigidbody2D rig = _collider.gameObject.GetComponent<Rigidbody2D>();
            if (rig != null)
            {
                m_waterPool.CreateSplash(rig, true);
            }
        }
        else if (_collider.gameObject.tag == "hm_bomb")
        {
            m_waterPool.CreateSplash(_collider.gameObject.GetComponent<Rigidbody2D>(), false);
            _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0.5f;
            _collider.gameObject.GetComponent<HM_Bomb>().SetInWater(true);
        }
        else if (_collider.gameObject.tag == "goblin")
        {
            if(_collider.transform.parent.GetComponent<Rigidbody2D>() != null)
            {
                m_waterPool.CreateSplash(_collider.transform.parent.GetComponent<Rigidbody2D>(), false);
                _collider.transform.parent.GetComponent<Goblin>().SetInWater(true);
            }
        }
        else if (_collider.gameObject.name == "Bugs")
        {
            // Matched by object name rather than tag, and registered with Achievement258 while in
            // the water.
            m_waterPool.CreateSplash(_collider.gameObject.GetComponent<Rigidbody2D>(), false);
            _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0.5f;


            Achievement258.AddMonster(_collider.gameObject);
        }
        else if(_collider.gameObject.tag == "dagger")
        {
            m_waterPool.CreateSplash(_collider.GetComponent<Rigidbody2D>(), false);
            _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0.5f;
        }
    }

    /// <summary>
    /// Exits are acted on only while Game.state is "play"; an exit in any other state leaves drag,
    /// in-water flags, the tesla list and the ragdoll's water link as they were. Drag goes back to
    /// 0 for bodies whose drag was set on entry, and daggers splash again as they leave.
    /// </summary>
    private void OnTriggerExit2D(Collider2D _collider)
    {

        if (Game.state == "play")
        {
            if (_collider.tag == "Player")
            {
                Rigidbody2D rig = _collider.gameObject.GetComponent<Rigidbody2D>();
                RagdollPart part = _collider.gameObject.GetComponent<RagdollPart>();

                m_waterPool.SpeedDownInWater(rig, false);
                part.ExitWater();

                if (part.GetPartType() == 1)
                {
                    SoundManager.UnderwaterEffect(false);
                    part.WaterAirFX(false);
                }
                part.GetRagdoll().SetWater(null);

            }
            else if (_collider.gameObject.tag == "tesla_ray")
            {
                // List.Remove drops a single entry, so a ray added twice stays listed until it has
                // exited twice.
                m_arrTesla.Remove(_collider.gameObject.GetComponent<TeslaRay>());
            }
            else if (_collider.gameObject.tag == "water_fish")
            {
                _collider.gameObject.GetComponent<Fish>().SetInWater(false);
            }
            else if (_collider.gameObject.tag == "hm_bomb")
            {
                _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0;
                _collider.gameObject.GetComponent<HM_Bomb>().SetInWater(false);
            }
            else if (_collider.gameObject.name == "Bugs")
            {
                _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0;
                Achievement258.RemoveMonster(_collider.gameObject);
            }
            else if (_collider.gameObject.tag == "goblin")
            {
                if (_collider.transform.parent.GetComponent<Rigidbody2D>() != null)
                {
                    _collider.transform.parent.GetComponent<Goblin>().SetInWater(false);
                }
            }
            else if (_collider.gameObject.tag == "dagger")
            {
                m_waterPool.CreateSplash(_collider.GetComponent<Rigidbody2D>(), false);
                _collider.gameObject.GetComponent<Rigidbody2D>().drag = 0f;
            }
        }
    }

    /// <summary>
    /// Does nothing in the "build" state. The pool's lighting runs while at least one tracked ray
    /// reports needAttack and stops otherwise, including when the list is empty; isPlaying is
    /// checked so Play and Stop are called only on a change.
    /// </summary>
    private void UpdateTesla()
    {
        if (Game.state == "build") return;

        bool needAttack = false;
        for (int i = 0; i < m_arrTesla.Count; i++)
        {
            if (m_arrTesla[i].needAttack == true)
            {
                needAttack = true;
                break;
            }
        }

        if (needAttack == true)
        {
            if (m_waterPool.lighting.isPlaying == false)
            {
                m_waterPool.lighting.Play();
            }
        }
        else
        {
            if (m_waterPool.lighting.isPlaying == true)
            {
                m_waterPool.lighting.Stop();
            }
        }
    }

    /// <summary>
    /// Advances the scroll by m_waterSpeed times the game's time speed on each call and passes the
    /// running total to the water shader's _Offset; the total grows without wrapping.
    /// </summary>
    private void UpdateWaterTextureOffset()
    {
        m_textureOffste.x += m_waterSpeed * m_game.m_timeSpeed;
        m_waterMaterial.SetFloat("_Offset", m_textureOffste.x);
    }

    /// <summary>
    /// Sends one blend amount to the water material and both border materials so all three tint
    /// together.
    /// </summary>
    public void SetBlood(float _val)
    {
        m_waterMaterial.SetFloat("_BloodLerp", _val);
        m_borderMaterial1.SetFloat("_BloodLerp", _val);
        m_borderMaterial2.SetFloat("_BloodLerp", _val);
    }

    /// <summary>
    /// Takes only the hue of the skin's blood color and applies it to the listed color properties,
    /// keeping each color's own saturation and brightness.
    /// </summary>
    public void SetBloodColor()
    {
        float hue = HSBColor.FromColor(SkinManager.instance.skin.bloodColor).h;

        //water
        SetOneBloodColor("water", "_BloodColorTop", hue);
        SetOneBloodColor("water", "_BloodColorBottom", hue);
        SetOneBloodColor("water", "_BloodColorGradiend1", hue);
        SetOneBloodColor("water", "_BloodColorGradiend2", hue);

         SetOneBloodColor("water", "_BloodColorTop2", hue);
        SetOneBloodColor("water", "_BloodColorBottom2", hue);
        //border0
        SetOneBloodColor("border0", "_BloodColorTop", hue);
        SetOneBloodColor("border0", "_BloodColorBottom", hue);
        //border1
        SetOneBloodColor("border1", "_BloodColor", hue);
    }

    /// <summary>
    /// Reads the named color from the material chosen by _type, replaces only its h component with
    /// _hue, and writes it back; an unrecognized _type reads nothing and writes nothing.
    /// </summary>
    private void SetOneBloodColor(string _type, string _name, float _hue)
    {
        Color col = new Color();
        if (_type == "water")
        {
            col = m_waterMaterial.GetColor(_name);
        }
        if (_type == "border0")
        {
            col = m_borderMaterial1.GetColor(_name);
        }
        if (_type == "border1")
        {
            col = m_borderMaterial2.GetColor(_name);
        }

        HSBColor hsbCol = HSBColor.FromColor(col);
        hsbCol.h = _hue;
        col = hsbCol.ToColor();

        if (_type == "water")
        {
            m_waterMaterial.SetColor(_name, col);
        }
        if (_type == "border0")
        {
            m_borderMaterial1.SetColor(_name, col);
        }
        if (_type == "border1")
        {
            m_borderMaterial2.SetColor(_name, col);
        }
    }


}
