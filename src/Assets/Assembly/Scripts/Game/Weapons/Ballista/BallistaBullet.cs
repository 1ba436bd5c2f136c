/*
 * Simulates a ballista projectile that trails a physical rope. The rope is a chain of hinged
 * rigidbody segments that grows behind the spike while it flies. Each segment stays on slider
 * joints to the ballista until it is far enough out, and the whole chain is drawn every frame as a
 * smoothed ribbon mesh. SetBallista must come before Start, which reads the parent ballista and
 * replays any force given to AddForce earlier. Update then runs, in order: joint release, segment
 * growth, mesh rebuild, hide countdown and break timer. When the break time elapses the rope lets
 * go of the ballista and the ballista reloads; after the hide time the bullet and its detached
 * mesh object are destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallistaBullet : MonoBehaviour
{
    [SerializeField]
    private float m_segmentWidth = 0.25f;
    [SerializeField]
    private float m_ropeLenght = 1f;
    [SerializeField]
    private float m_timeToBreak = 20f;
    [SerializeField]
    private float m_timeToHide = 3f;
    [SerializeField]
    private float m_ropeWidth = 0.1f;
    /// <summary>
    /// Ordered chain: index 0 is the spike and each later entry is a segment hinged to the one
    /// before it. It is kept serialized so a chain built by CreateRope is saved with the object.
    /// </summary>
    [SerializeField, HideInInspector]
    private List<GameObject> m_rope = new List<GameObject>();
    /// <summary>
    /// Rope length grown so far at runtime, in steps of 0.25; growth stops once it reaches
    /// m_ropeLenght.
    /// </summary>
    private float m_currentLenght;
    private Vector3 m_velocity = Vector3.zero;
    private float m_currentTimeToBreak;
    private float m_currentTimeToHide;
    /// <summary>
    /// Force given to AddForce before Start. Start replays it, and each new segment gets a fifth of
    /// it while the bullet has not hit the player.
    /// </summary>
    private Vector2 m_savedForce = Vector2.zero;
    private bool m_needMove;
    private FixedJoint2D m_joint;
    private GameObject m_ropeSegment;
    private Ballista m_parentBallista;
    private List<Vector3> m_ropePoints = new List<Vector3>();
    private GameObject m_ballistaArt;
    private FixedJoint2D m_ropeAnchor;
    private Transform m_ropeBallista;
    private Rigidbody2D m_sliderBody;
    private bool m_inited;
    private bool m_ropeJointed;
    private bool m_isBroken;
    /// <summary>
    /// Divisor for the speed at which slider-held segments are fed out. HitPlayer sets it to
    /// bulletForce / 3, which fixes that speed at 3; e.g. bulletForce 120 gives 6 before a hit and
    /// 3 after.
    /// </summary>
    private float m_jointRopeRate = 20f;

    //Mesh
    private MeshRenderer m_meshRenderer;
    private MeshFilter m_meshFilter;
    private Mesh m_mesh;
    private Vector3[] m_vertices;
    private int[] m_triangles;
    private Vector2[] m_uv;
    /// <summary>
    /// Holds the rope mesh. Start detaches it from the bullet, so UpdateHide and OnDestroy have to
    /// destroy it separately.
    /// </summary>
    private GameObject m_contaner;
    private bool m_isHittingPlayer;

    void Start()
    {
        // Set before the replay below, so AddForce applies forces directly from here on.
        m_inited = true;
        m_ropeSegment = transform.Find("rope/template").gameObject;
        m_ropeSegment.SetActive(false);
        m_ballistaArt = m_parentBallista.transform.Find("m_ballista").gameObject;
        m_ropeAnchor = m_ballistaArt.transform.Find("rope/anchor").GetComponent<FixedJoint2D>();
        m_ropeBallista = m_ballistaArt.transform.Find("rope");
        m_sliderBody = m_ropeBallista.transform.Find("slider").GetComponent<Rigidbody2D>();
        m_contaner = transform.Find("rope/mesh").gameObject;
        // Unparented and reset to the world origin with no rotation, so the world-space points
        // UpdateMesh writes into the mesh land where they were computed.
        m_contaner.transform.parent = null;
        m_contaner.transform.position = Vector3.zero;
        m_contaner.transform.eulerAngles = Vector3.zero;
        m_meshRenderer = m_contaner.GetComponent<MeshRenderer>();
        m_meshFilter = m_contaner.GetComponent<MeshFilter>();
        m_mesh = new Mesh();
        m_meshFilter.mesh = m_mesh;
        // Replays a force stored by an AddForce call made before Start; it is zero if none came.
        AddForce(m_savedForce);
    }

    void Update()
    {
        UpdateJointRope();
        UpdateCreateRope();
        UpdateMesh();
        UpdateHide();
        UpdateRopeBreak();
    }

    /// <summary>
    /// Rebuilds the chain from the template. It destroys the existing segments but keeps index 0
    /// (the spike), restarts the list with the spike, then adds 0.25-long segments while any of
    /// m_ropeLenght remains.
    /// </summary>
    public void CreateRope()
    {
        m_ropeSegment = transform.Find("rope/template").gameObject;
        m_ropeSegment.SetActive(false);

        for(int i = 1; i < m_rope.Count; i++)
            DestroyImmediate(m_rope[i]);
        m_rope.Clear();
        m_rope.Add(transform.Find("spike").gameObject);
        float currentLenght = m_ropeLenght;
        while (currentLenght > 0)
        {
            currentLenght -= 0.25f;
            CreateRopeSegment(currentLenght < 0);
        }
    }

    public void SetBallista(Ballista ballista)
    {
        m_parentBallista = ballista;
    }

    /// <summary>
    /// Before Start the force is only stored, and a later early call replaces it. After Start the
    /// spike gets the full force and every element, spike included, gets another tenth, so the
    /// spike receives 1.1 times the force.
    /// </summary>
    public void AddForce(Vector2 force)
    {
        if (!m_inited)
        {
            m_savedForce = force;
        }
        else
        {
            m_rope[0].GetComponent<Rigidbody2D>().AddForce(force);
            m_rope.ForEach(x => x.GetComponent<Rigidbody2D>().AddForce(force / 10));
        }
    }

    /// <summary>
    /// Welds the spike to the hit body part only once; later hits keep the first joint. It then
    /// stops every element, lowers m_jointRopeRate, and sets gravity scale 2 on the chain.
    /// </summary>
    public void HitPlayer(GameObject part)
    {
        if (m_joint == null)
        {
            m_joint = m_rope[0].AddComponent<FixedJoint2D>();
            m_joint.connectedBody = part.GetComponent<Rigidbody2D>();
        }
        m_rope.ForEach(x => x.GetComponent<Rigidbody2D> ().velocity = Vector2.zero);
        m_jointRopeRate = m_parentBallista.bulletForce / 3f;
        m_isHittingPlayer = true;
        ReturnGravity();
    }

    public void HitWall()
    {
        // A static spike pins the chain in place while the other segments keep hanging from it.
        m_rope[0].GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        m_rope.ForEach(x => x.GetComponent<Rigidbody2D>().velocity = Vector2.zero);
    }

    /// <summary>
    /// Adds a segment whenever the spot 0.25 behind the last element is more than 0.25 from the
    /// ballista rope origin. It then recurses, so a fast bullet can add several segments in one
    /// frame. The segment that brings m_currentLenght to m_ropeLenght is flagged last; with length
    /// 1 that is the fourth (0.25, 0.5, 0.75, 1.0).
    /// </summary>
    private void UpdateCreateRope()
    {
        if (m_currentLenght < m_ropeLenght)
        {
            GameObject lastRope = m_rope[m_rope.Count - 1];
            Vector3 newRopePos = lastRope.transform.TransformPoint(-0.25f, 0, 0);
            if (m_ropeBallista.InverseTransformPoint(newRopePos).magnitude > 0.25f)
            {
                m_currentLenght += 0.25f;
                CreateRopeSegment(m_currentLenght >= m_ropeLenght);
                UpdateCreateRope();
            }
        }
    }

    /// <summary>
    /// Deals with each element still on a slider joint. Beyond 1.1 from the ballista rope origin
    /// the joint is removed; closer in, the velocity is forced along the ballista's local right
    /// axis at bulletForce / m_jointRopeRate.
    /// </summary>
    private void UpdateJointRope()
    {
        for (int i = 0; i < m_rope.Count; i++)
        {
            SliderJoint2D sliderJoint = m_rope[i].GetComponent<SliderJoint2D>();
            if (sliderJoint != null)
            {
                if (m_ropeBallista.InverseTransformPoint(m_rope[i].transform.position).magnitude > 1.1f)
                {
                    Destroy(sliderJoint);
                }
                else
                {
                    m_rope[i].GetComponent<Rigidbody2D>().velocity = m_ropeBallista.TransformDirection(Vector3.right) * m_parentBallista.bulletForce / m_jointRopeRate;
                }
            }
        }
    }

    /// <summary>
    /// Signed angle in degrees. Vector2.Angle gives 0 to 180, and the sign turns negative when vec2
    /// lies clockwise of vec1, found by dotting vec2 with vec1 turned 90 degrees counterclockwise.
    /// E.g. vec1 right, vec2 down gives -90.
    /// </summary>
    private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 perp = new Vector2(-vec1.y, vec1.x);
        float dir = (Vector2.Dot(perp, vec2) < 0) ? -1 : 1;
        return Vector2.Angle(vec1, vec2) * dir;
    }

    /// <summary>
    /// Clones the template and places it behind the current last element, hinges it to that
    /// element, aims it away from the ballista anchor, and puts it on the ballista slider. For the
    /// last segment it also ties the ballista anchor to it, restores gravity, and swaps slider
    /// joints near the ballista for hinges.
    /// </summary>
    private void CreateRopeSegment(bool isLast)
    {
        GameObject prevRope = m_rope[m_rope.Count - 1];
        GameObject newRope = Instantiate(m_ropeSegment);
        // Parented under the ballista rope first, so a zero local rotation lines it up with the
        // ballista; it moves under this bullet's rope at the end.
        newRope.transform.SetParent(m_ropeBallista);
        newRope.transform.localEulerAngles = Vector3.zero;
        HingeJoint2D joint = newRope.GetComponent<HingeJoint2D>();
        float width = 0.25f;
        // The spike's own offset point is half a step back, so the first segment sits 0.125 behind
        // it and every later segment 0.25 behind its predecessor.
        if (m_rope.Count == 1) width /= 2;
        Vector3 newRope2Pos = prevRope.transform.TransformPoint(-width, 0, 0);
        newRope.transform.position = newRope2Pos;
        joint.connectedBody = prevRope.GetComponent<Rigidbody2D>();
        newRope.SetActive(true);
        Vector3 ballistaRopeTail = m_ropeAnchor.transform.position;
        Vector3 newAssTail = newRope.transform.position;
        Vector3 dir = newAssTail - ballistaRopeTail;
        float ang = AngleBetweenVector2(dir, Vector2.right);
        // A z of -ang turns the segment's local +x along dir, away from the anchor, matching the
        // chain where each next segment goes at local -x.
        newRope.transform.eulerAngles = new Vector3(0, 0, -ang);
        // Draws the continuation of dir in the Scene view only.
        Debug.DrawLine(newAssTail, newAssTail + (newAssTail - ballistaRopeTail));
        m_rope.Add(newRope);
        if (!m_isHittingPlayer)
        {
            newRope.GetComponent<Rigidbody2D>().AddForce(m_savedForce / 5f);
        }
        // Angle 0 with auto-configure off keeps the slide axis along the slider body's x, whatever
        // the segment's rotation.
        SliderJoint2D sliderJoint = newRope.AddComponent<SliderJoint2D>();
        sliderJoint.connectedBody = m_sliderBody;
        sliderJoint.autoConfigureAngle = false;
        sliderJoint.angle = 0;
        if (isLast)
        {
            m_ropeAnchor.connectedBody = newRope.GetComponent<Rigidbody2D>();
            ReturnGravity();
            for (int i = 0; i < m_rope.Count; i++)
            {
                var slider = m_rope[i].GetComponent<SliderJoint2D>();
                m_rope[i].GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                if (slider != null)
                {
                    Destroy(slider);
                    // nextPoint is a point 1.2 along the ballista art's x. Elements closer to the
                    // ballista than that swap their removed slider joint for a hinge to the slider
                    // body, keeping the rope end fastened.
                    Vector3 nextPoint = m_ballistaArt.transform.TransformPoint(new Vector3(1.2f, 0, 0)) - m_ballistaArt.transform.position;
                    Vector3 ropePoint = m_rope[i].transform.position - m_ballistaArt.transform.position;
                    if (nextPoint.magnitude > ropePoint.magnitude)
                    {
                        var hingeRopeJoint = m_rope[i].AddComponent<HingeJoint2D>();
                        hingeRopeJoint.connectedBody = m_sliderBody;
                    }
                }
            }
        }
        newRope.transform.SetParent(transform.Find("rope"));
        // The hinge is enabled only after position, rotation and parent are final.
        joint.enabled = true;
    }

    /// <summary>
    /// Fires once, when the timer first reaches m_timeToBreak. It removes every joint tying an
    /// element to the ballista slider, makes all colliders solid, frees the anchor and makes the
    /// ballista reload. The timer keeps running for UpdateHide.
    /// </summary>
    private void UpdateRopeBreak()
    {
        m_currentTimeToBreak += Time.deltaTime;
        if (m_currentTimeToBreak >= m_timeToBreak && !m_isBroken)
        {
            m_isBroken = true;
            for (int i = 0; i < m_rope.Count; i++)
            {
                var joints = m_rope[i].GetComponents<Joint2D>();
                for (int j = 0; j < joints.Length; j++)
                {
                    if (joints[j].connectedBody != null && joints[j].connectedBody == m_sliderBody)
                    {
                        Destroy(joints[j]);
                    }
                }
                m_rope[i].GetComponent<Collider2D>().isTrigger = false;
            }
            m_ropeAnchor.connectedBody = null;
            m_parentBallista.Reload();
        }
    }

    /// <summary>
    /// Builds the ribbon centre line in world space: the spike's midpoint, then for each segment
    /// the midpoint of the gap to the previous element plus this segment's midpoint, then the
    /// ballista anchor while unbroken. The spike with 4 segments gives 1 + 8 + 1 = 10 points.
    /// </summary>
    private void UpdateMesh()
    {
        m_ropePoints.Clear();
        m_ropePoints.Add(m_rope[0].transform.TransformPoint(new Vector3(-m_segmentWidth / 2, 0, 0)));
        for (int i = 1; i < m_rope.Count; i++)
        {
            var bounds = m_rope[i].GetComponent<Collider2D>().bounds;
            Vector3 prevPos = m_rope[i-1].transform.TransformPoint(new Vector3(-m_segmentWidth, 0, 0));
            Vector3 nextPos = m_rope[i].transform.TransformPoint(new Vector3(0, 0, 0));
            m_ropePoints.Add(prevPos - (prevPos - nextPos) / 2);
            m_ropePoints.Add(m_rope[i].transform.TransformPoint(new Vector3(-m_segmentWidth / 2, 0, 0))) ;
        }

        if (!m_isBroken)
        {
            m_ropePoints.Add(m_ropeAnchor.transform.position);
        }

        SmoothRope(2);
        CreateMesh();
        CreateTriangles();
        // Cleared first so the previous triangle list never refers to vertices beyond the new
        // array when the point count changes.
        m_mesh.Clear();
        m_mesh.vertices = m_vertices;
        m_mesh.triangles = m_triangles;
        m_mesh.uv = m_uv;
    }

    /// <summary>
    /// Endpoints stay fixed. Inner points are averaged with their neighbours in place, so each one
    /// already sees its updated predecessor: one pass turns 0, 3, 0, 0 into 0, 1, 1/3, 0.
    /// </summary>
    private void SmoothRope(uint count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            for (int j = 1; j < m_ropePoints.Count - 1; j++)
            {
                m_ropePoints[j] = (m_ropePoints[j - 1] + m_ropePoints[j] + m_ropePoints[j + 1]) / 3;
            }
        }
    }

    /// <summary>
    /// Two vertices per centre point, each half the rope width to one side. The first pair lies
    /// straight down and up from point 0; later pairs lie along the perpendicular of the direction
    /// back to the previous point. UV x is the point index, so the texture advances one unit per
    /// point.
    /// </summary>
    private void CreateMesh()
    {
        m_vertices = new Vector3[m_ropePoints.Count * 2];
        m_uv = new Vector2[m_vertices.Length];
        m_vertices[0] = new Vector3(m_ropePoints[0].x, m_ropePoints[0].y - m_ropeWidth / 2, 0);
        m_vertices[1] = new Vector3(m_ropePoints[0].x, m_ropePoints[0].y + m_ropeWidth / 2, 0);
        m_uv[0] = new Vector2(0, 0);
        m_uv[1] = new Vector2(0, 1);
        for (int i = 1; i < m_ropePoints.Count; i++)
        {
            Vector3 d = m_ropePoints[i - 1] - m_ropePoints[i];
            // Crossing with forward gives the perpendicular in the XY plane, which is scaled to
            // half the rope width.
            Vector3 newD = Vector3.Cross(d, Vector3.forward);
            newD = newD.normalized * m_ropeWidth / 2;
            m_vertices[i * 2] = new Vector3(m_ropePoints[i].x + newD.x, m_ropePoints[i].y + newD.y);
            m_vertices[i * 2 + 1] = new Vector3(m_ropePoints[i].x - newD.x, m_ropePoints[i].y - newD.y);
            m_uv[i * 2] = new Vector2(i, 0);
            m_uv[i * 2 + 1] = new Vector2(i, 1);
        }
    }

    /// <summary>
    /// Two triangles per consecutive pair of points over vertices 2i to 2i+3; i = 0 gives (0,2,3)
    /// and (3,1,0). With a single point the array is empty.
    /// </summary>
    private void CreateTriangles()
    {
        m_triangles = new int[(m_ropePoints.Count - 1) * 6];
        for (int i = 0; i < m_ropePoints.Count - 1; i++)
        {
            m_triangles[i * 6] = i * 2;
            m_triangles[i * 6 + 1] = i * 2 + 2;
            m_triangles[i * 6 + 2] = i * 2 + 3;
            m_triangles[i * 6 + 3] = i * 2 + 3;
            m_triangles[i * 6 + 4] = i * 2 + 1;
            m_triangles[i * 6 + 5] = i * 2;
        }
    }

    private void OnDrawGizmos()
    {
        
    }

    /// <summary>
    /// Counts only after the break time, so with the defaults the bullet goes 23 seconds after
    /// spawning. Nulling the holder keeps OnDestroy from destroying it again.
    /// </summary>
    private void UpdateHide()
    {
        if (m_currentTimeToBreak >= m_timeToBreak)
        {
            m_currentTimeToHide += Time.deltaTime;
            if (m_currentTimeToHide >= m_timeToHide)
            {
                Destroy(gameObject);
                Destroy(m_contaner);
                m_contaner = null;
            }
        }
    }

    private void ReturnGravity()
    {
        // Called on a player hit and when the last segment is added.
        m_rope.ForEach(x => x.GetComponent<Rigidbody2D>().gravityScale = 2);
    }

    /// <summary>
    /// Covers destruction by any other path; the mesh holder is not a child and would otherwise
    /// remain.
    /// </summary>
    private void OnDestroy()
    {
        if (m_contaner != null)
        {
            Destroy(m_contaner);
            m_contaner = null;
        }
    }
}
