/*
 * Lets the player place a rope with two clicks, one on a ragdoll part and one on a wall, in either
 * order. Each frame, UpdatePos moves the cursor marker to the mouse and UpdateClick records
 * anchors. UpdateDraw then stretches the rope sprite between the anchors, with an unplaced end
 * following the cursor. Once both ends are set, the wall object's DistanceJoint2D is connected to
 * the hooked body and a copy of this weapon becomes the current weapon. This object keeps the
 * placed rope until a joint break calls Break.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HM_Rope : HM_BaseWeapon
{

    // PRIVATE
    private Vector3 m_mousePos = Vector3.zero;

    [SerializeField]
    private GameObject              m_pointGO = null;
    [SerializeField]
    private GameObject              m_rope = null;
    [SerializeField]
    private GameObject              m_wallObj = null;
    private int                     m_pointCount;
    /// <summary>
    /// The anchor is stored in the hooked part's local space, so the rope end follows the part as
    /// it moves.
    /// </summary>
    private Vector3                 m_locPosInBody = Vector3.zero;
    private bool                    m_posInBodySet;
    private Vector3                 m_posInWall = Vector3.zero;
    private bool                    m_posInWallSet;
    private List<RagdollPart>       m_parts;
    private List<BoxCollider2D>     m_walls;
    private List<Vector3>           m_points = new List<Vector3>();
    private Rigidbody2D             m_connectedBody;

    // PROTECTED FUNCS
    protected override void Start()
    {
        base.Start();
        m_rope.SetActive(false);
        m_wallObj.SetActive(false);
        m_parts = Game.instance.GetRagdoll().GetPartsOfRagdoll(true);

        m_walls = new List<BoxCollider2D>(GameObject.Find("walls").GetComponent<WallManager>().GetComponents<BoxCollider2D>());
        
    }

    protected override void Update()
    {
        base.Update();

        // Order matters: the mouse position must be current before clicks are tested and the rope
        // is drawn.
        UpdatePos();
        UpdateClick();
        UpdateDraw();
    }

    void OnDrawGizmos()
    {
        Color price = Gizmos.color;
        Gizmos.color = Color.red;
        m_points.ForEach(x => { Gizmos.DrawSphere(x, 0.1f); });
        Gizmos.color = price;
    }

    private void UpdateDraw()
    {
        // Nothing is drawn until the first anchor is set.
        if(m_pointCount >= 1)
        {
            m_points.Clear();

            if(m_posInBodySet)
                m_points.Add(m_connectedBody.transform.TransformPoint(m_locPosInBody));
            else
                m_points.Add(m_mousePos);
            
            if(m_posInWallSet)
                m_points.Add(m_posInWall);
            else
                m_points.Add(m_mousePos);
            
 

            // diff points from the wall end to the body end, and half of it added to the wall end
            // gives the midpoint. Example: body at (0,0) and wall at (4,0) give diff (-4,0), len
            // 4, position (2,0) and x scale 16.68.
            Vector3 diff = m_points[0] - m_points[1];
            float len = diff.magnitude;
            diff.Normalize();

            diff *= len/2;

            m_rope.transform.position = m_points[1] + diff;

            m_rope.transform.localScale = new Vector3(len * 4.17f, 1, 1);

            float angle = HandyFunctions.AngleBetweenVector(new Vector3(1, 0, 0), diff);

            m_rope.transform.eulerAngles = new Vector3(0, 0, angle);
        }
        
    }

    private void UpdateClick()
    {
        // Only a left-button press before both ends are placed is handled, and each click sets at
        // most one end.
        if (m_pointCount < 2 && Input.GetMouseButtonDown(0))
        {
            bool boom = false;
            // Skipped once the body end is set. Bounds is the collider's axis-aligned box, so a
            // click near but outside the polygon can still hit the part.
            for (int i = 0; !m_posInBodySet && i < m_parts.Count; ++i)
            {
                
                if (m_parts[i].GetComponent<PolygonCollider2D>().bounds.Contains(m_mousePos))
                {
                    boom = true;
                    m_connectedBody = m_parts[i].GetComponent<Rigidbody2D>();
                    m_locPosInBody = m_parts[i].transform.InverseTransformPoint(m_mousePos);
                    ++m_pointCount;
                    m_posInBodySet = true;
                    break;
                }
            }

            // Walls are tested only if this click hooked no body and no wall end exists yet.
            if (!boom && !m_posInWallSet)
            {
                for (int i = 0; i < m_walls.Count; ++i)
                {
                    if (m_walls[i].bounds.Contains(m_mousePos))
                    {
                        boom = true;
                        m_wallObj.SetActive(true);
                        m_wallObj.transform.position = m_mousePos;
                        // The joint stays off until the body end exists, so the wall object pulls
                        // on nothing.
                        m_wallObj.GetComponent<Joint2D>().enabled = false;
                        m_posInWall = m_mousePos;
                        ++m_pointCount;
                        m_posInWallSet = true;
                        break;
                    }
                }

            }

            if (boom)
            {
                if (m_pointCount == 1)
                {
                    m_rope.SetActive(true);
                }

                // With both ends set, the wall joint is connected to the hooked body. A copy of
                // this object becomes the current weapon for the next rope, and the cursor marker
                // on this one is hidden.
                if (m_pointCount == 2)
                {
                    m_wallObj.GetComponent<Joint2D>().enabled = true;
                    (m_wallObj.GetComponent<DistanceJoint2D>() as Joint2D).connectedBody = m_connectedBody;

                    GameObject clone = Instantiate(this.gameObject);
                    clone.name = "rope";
                    HM_WeaponCreater.instance.SetCurrentWeapon(clone);
                    m_pointGO.SetActive(false);
                }

                 
            }
            
        }
    }

    public void Break()
    {
        Destroy(this.gameObject);
    }

    private void UpdatePos()
    {
        m_mousePos = MainCamera.instance.finalCamera.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera's z; setting it to 0 keeps the Bounds.Contains tests
        // and rope lengths in the 2D plane.
        m_mousePos.z = 0;

        m_pointGO.transform.position = m_mousePos;
    }
}
