/*
 * Fills this object with copies of m_circle laid out on a square grid, keeping only cells whose
 * centre lies inside a disc of m_radius cells. Update compares m_radius with the radius last built
 * and rebuilds the whole set whenever it differs.
 */
using UnityEngine;

public class Planet : MonoBehaviour
{

    public GameObject m_circle;
    public float m_radius = 5.0f;


    public float m_rotationSpeed = 0.2f;

    /// <summary>
    /// Starts at -1 so the first Update sees a difference and builds.
    /// </summary>
    float m_oldRaduis = -1;

    // Use this for initialization
    void Start()
    {

    }

    void Create()
    {
        if (m_radius > 0)
        {
            DeleteAllChildren();

            m_oldRaduis = m_radius;
            float scaler = m_circle.GetComponent<CircleCollider2D>().radius * 2.0f;

            for (float i = m_radius * 2.0f, j = 0; j < i; j++)
            {
                for (float k = 0; k < i; k++)
                {
                    // With m_radius 5 the grid is 10 by 10, and offsets run from -4.5 to 4.5
                    // around the origin; scaling by the collider's diameter makes neighbouring
                    // circles touch.
                    Vector2 v = new Vector2(j - m_radius + 0.5f, k - m_radius + 0.5f);
                    v *= scaler;
                    if (v.magnitude < m_radius * scaler)
                    {
                        GameObject circle = Instantiate(m_circle);
                        circle.transform.parent = this.transform;
                        circle.transform.localScale = new Vector3(1, 1, 1);
                        circle.transform.localPosition = v;
                    }
                }
            }
        }
    }
    void DeleteAllChildren()
    {
        // i stays 0 because the decrement and increment cancel, so child 0 is taken each pass
        // until childCount reaches zero.
        for (int i = 0; i < transform.childCount; i--, i++)
        {
            Transform ch = transform.GetChild(i);
            // Detaching lowers childCount at once, while Destroy takes effect only later, so this
            // is what lets the loop end.
            ch.parent = null;
            Destroy(ch.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_oldRaduis != m_radius)
        {
            Create();
        }

    }
}
