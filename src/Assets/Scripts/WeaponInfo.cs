/*
 * Shared info panel for a weapon. Start caches the icon, name, cost and triangle children,
 * publishes itself as instance and hides. Show activates every child, fills them in and places the
 * panel at the given x plus 62.5, clamped so it never goes left of -763. Hide deactivates only the
 * children, so this object stays active and Update keeps copying its local x into XX.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponInfo : MonoBehaviour {

    Image m_icon;
    Text m_name;
    Text m_cost;

    Transform m_triangle;

    bool m_isHide = true;

    public float XX;

    // Use this for initialization
    void Start () {

        m_icon = transform.Find("icon").GetComponent<Image>();
        m_name = transform.Find("name").GetComponent<Text>();
        m_cost = transform.Find("cost").GetComponent<Text>();
        m_triangle = transform.Find("triangle");

        m_instance = this;

        Hide();
    }

    public void Show(Sprite icon, string name, string cost, float x)
    {

        foreach(Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }

        m_icon.sprite = icon;
        m_name.text = name;
        m_cost.text = cost;
        float kek = x;
        kek += 62.5f;
        gameObject.transform.localPosition = new Vector3(kek, transform.localPosition.y, transform.localPosition.z);
        float rightPosition = -763;
        m_triangle.localPosition = new Vector3(0, -59, 0);
        // When clamped, the triangle's world position is kept, so it still points at the button.
        // With x = -900 the panel would sit at -837.5, so it moves right by 74.5 while the
        // triangle stays put.
        if (gameObject.transform.localPosition.x < rightPosition)
        {
            Vector2 trianglePos = m_triangle.transform.position;
            gameObject.transform.localPosition = new Vector3(rightPosition, transform.localPosition.y, transform.localPosition.z);
            m_triangle.transform.position = trianglePos;
        }
        else
        {
            m_triangle.localPosition = new Vector3(0, -59, 0);
        }

        m_isHide = false;
    }

    public void Hide()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
        m_isHide = true;
    }

    public bool isHide
    {
        get
        {
            return m_isHide;
        }
    }

    public static WeaponInfo instance
    {
        get
        {
            return m_instance;
        }
    }

    static WeaponInfo m_instance = null;

    void Update()
    {
        XX = transform.localPosition.x;
    }
}
