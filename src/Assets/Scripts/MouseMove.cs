using UnityEngine;

public class MouseMove : MonoBehaviour
{
    private PolygonCollider2D m_collider;
    private bool m_clicked;
    // Use this for initialization
    void Start()
    {
        // Cached once; the component must already be on this object at Start.
        m_collider = GetComponent<PolygonCollider2D>();
    }
	
    // Update is called once per frame
	void Update()
    {
        
    }

}
