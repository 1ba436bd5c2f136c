/*
 * Drives an orthographic camera that frames a given quad and switches a companion plane on and off
 * with it. Start places the plane just above its "bg" child on the FX sorting layer and then
 * starts switched off. UpdatePos sizes and moves the camera, then moves the plane to the side
 * opposite the camera.
 */
using UnityEngine;

public class MobileBuildingCamera : MonoBehaviour {
    [SerializeField] GameObject m_plane;
    Camera m_cam;
    public float m_offset = 0.4f;
    public float m_planeX = 5.7f;

    void Start() {
        m_cam = GetComponent<Camera>();
        m_plane.SetActive(false);
        m_plane.transform.Find("bg").GetComponent<MeshRenderer>().sortingLayerName = "FX";
        m_plane.transform.Find("bg").GetComponent<MeshRenderer>().sortingOrder = 2000;
        m_plane.GetComponent<MeshRenderer>().sortingLayerName = "FX";
        m_plane.GetComponent<MeshRenderer>().sortingOrder = 2001;
        Off();
    }

    public void UpdatePos(Transform quad) {
        // Example: a quad scaled 2 by 3 with the default offset of 0.4 gives an orthographicSize
        // of 3 / 2 + 0.4 = 1.9.
        var max = Mathf.Max(quad.localScale.x, quad.localScale.y);
        m_cam.orthographicSize = (max / 2) + m_offset;
        // Converts the local point (0.5, -0.5) to world space. This is the bottom-right corner of
        // a unit mesh centred on its pivot. The camera keeps its own depth.
        Vector3 temp = quad.TransformPoint(new Vector3(0.5f, -0.5f, 0));
        temp.z = transform.position.z;

        transform.position = temp;

        // Between x = -1.5 and 1.5 the plane keeps its last position.
        if (transform.position.x < -1.5f) {
            m_plane.transform.position = new Vector3(m_planeX, 0, m_plane.transform.position.z);
        }else if (transform.position.x > 1.5f) {
            m_plane.transform.position = new Vector3(-m_planeX, 0, m_plane.transform.position.z);
        }
    }

    public void On() {
        m_cam.enabled = true;
        m_plane.SetActive(true);
    }

    public void Off() {
        m_cam.enabled = false;
        m_plane.SetActive(false);
    }
}
