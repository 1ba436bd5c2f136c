/*
 * Tests whether two breath segments, each running from a dragon's mouth to its wall hit, cross,
 * and keeps a marker prefab at the crossing point. SetRay fills ray1 and then ray2, ignoring
 * further rays until both are used. Each Update consumes the pair; if fewer than two rays arrived
 * since the last Update, no point is found and the marker is destroyed.
 */
using UnityEngine;

public class DragonBreathIntersection : MonoBehaviour
{
    [SerializeField]
    private GameObject m_intersectionObjectPref;

    private Vector3 m_pointOfIntersection = Vector3.zero;
    private DragonBreathRay ray1, ray2;
    private bool m_pointFound = false;
    private GameObject m_intersectionObject;

    private void Start()
    {
    
    }

    private void Update()
    {
        CheckIntersection();
        UpdateIntersection();
    }

    public void SetRay(DragonBreathRay ray)
    {
        if(ray1 == null)
        {
            ray1 = ray;
            return;
        }
        else if(ray2 == null)
        {
            ray2 = ray;
            return;
        }
    }

    private void UpdateIntersection()
    {
        if(m_pointFound == true)
        {
            if (m_intersectionObject == null)
                m_intersectionObject = Instantiate(m_intersectionObjectPref);

            m_intersectionObject.transform.position = m_pointOfIntersection;

        }
        else
        {
            if (m_intersectionObject != null)
                Destroy(m_intersectionObject);

            m_intersectionObject = null;
        }
    }

    private void CheckIntersection()
    {
        if (ray1 != null && ray2 != null)
        {

            // Both rays are cleared after the test, so a marker persists only while two rays keep
            // arriving every frame.
            PointOfIntersection(ray1.startRay, ray1.endRay, ray2.startRay, ray2.endRay);
            ray1 = null;
            ray2 = null;
        }
        else
        {
            m_pointFound = false;
        }
    }

    // Calculates the intersection point of the segments p1-p2 and p3-p4
    void PointOfIntersection(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
    {
        // Parametric segment test: rt is the position along p1-p2 and ru along p3-p4, and both
        // must lie in [0,1]. For p1(0,0), p2(2,2), p3(0,2), p4(2,0): referenceVal = 8, t = 4 and u
        // = 4, so rt = ru = 0.5 and the point is (1,1).
        float referenceVal = (p1.x - p2.x) * (p4.y - p3.y) - (p1.y - p2.y) * (p4.x - p3.x);
        float t = (p1.x - p3.x) * (p4.y - p3.y) - (p1.y - p3.y) * (p4.x - p3.x);
        float u = (p1.x - p2.x) * (p1.y - p3.y) - (p1.y - p2.y) * (p1.x - p3.x);


        float rt = t / referenceVal;
        float ru = u / referenceVal;

        if (rt >= 0 && rt <= 1 && ru >= 0 && ru <= 1)
        {
            float x = p1.x + rt * (p2.x - p1.x);
            float y = p1.y + rt * (p2.y - p1.y);
            m_pointOfIntersection.Set(x, y, 0f);

            m_pointFound = true;
            
        }
        else
        {
            m_pointFound = false;
        }
    }
}


/////////////////raycast

public class DragonBreathRay
{
    private Vector3 m_startRay = Vector3.zero;
    private Vector3 m_endRay = Vector3.zero;

    public DragonBreathRay(Vector3 start, Vector3 end)
    {
        m_startRay = start;
        m_endRay = end;
    }

    public Vector3 startRay
    {
        get 
        {
            return m_startRay;
        }
    }

    public Vector3 endRay
    {
        get
        {
            return m_endRay;
        }
    }
}
