/*
 * Keeps a zoom toggle pinned to the camera view. Each frame it scales with the camera size divided
 * by 5.4, capped at 1, and moves with the camera. TogleZoom flips zoom on MainCamera and shows or
 * hides the active highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZoomButton : MonoBehaviour {

    private bool m_inZoom = false;

    public float m_offsetX = 100;
    public float m_offsetY = 0;

    RectTransform rt;

    GameObject m_active;
    MainCamera m_cam;

	// Use this for initialization
	void Start () {
        m_cam = GameObject.Find("Main Camera").GetComponent<MainCamera>();
        m_active = transform.Find("active").gameObject;
        rt = (RectTransform)transform;
    }
	
	// Update is called once per frame
	void Update () {

        float s = m_cam.GetSize() / 5.4f;
        if (s > 1)
            s = 1.0f;

        Vector3 s_vec = new Vector3(s, s, s);

        transform.localScale = s_vec;

        float sX = m_cam.GetSizeX();
        float sY = m_cam.GetSizeY();

        Vector3 v = m_cam.transform.localPosition;
        // Together with the next line this works out to sX / 2 - width + m_offsetX + camera x *
        // 100. For example, sX 1920, width 100 and offset 100 at camera x 0 give 960.
        float x = (1920 - sX) / 2 - 960 + m_offsetX + v.x * 100;
        float y = v.y * 100;

        x += sX - rt.sizeDelta.x;


        transform.localPosition = new Vector3(x, y, transform.localPosition.z);

    }

    public void TogleZoom() {
        m_inZoom = !m_inZoom;

        m_cam.SetInZoom(m_inZoom);
        m_active.SetActive(m_inZoom);
    }
}
