/*
 * Keeps a UI icon pinned next to an anchor grid object each frame, adding a fixed offset plus a
 * correction that depends on the anchor's z rotation and mirroring. SetAnchorObject must be called
 * before the first Update, since Update reads the anchor's transform.
 */
using UnityEngine;

public class ControllerIcon : MonoBehaviour
{
    private GameObject m_anchorObject = null;
    private Vector2 m_acnhorSize = new Vector2();
    private Vector2 m_offset = new Vector2();
    private Vector3 m_position = new Vector3();
    private Vector2 m_angleDependOffset = new Vector2();

    void Start()
    {

    }

    void Update()
    {
        // For z in (0,180] the icon shifts by -(width-height) in x and by width in y; for
        // (180,360] it shifts by -width in x; at exactly 0 there is no correction.
        if (m_anchorObject.transform.eulerAngles.z > 0 && m_anchorObject.transform.eulerAngles.z <= 180)
        {
            m_angleDependOffset.x = -(m_acnhorSize.x - m_acnhorSize.y);
            m_angleDependOffset.y = m_acnhorSize.x;
        }
        else
        if (m_anchorObject.transform.eulerAngles.z > 180 && m_anchorObject.transform.eulerAngles.z <= 360)
        {
            m_angleDependOffset.x = -m_acnhorSize.x;
            m_angleDependOffset.y = 0;
        }
        else
        {
            m_angleDependOffset.x = 0;
            m_angleDependOffset.y = 0;
        }

        // A mirrored anchor (x scale exactly -1) overrides the x correction with -width.
        if (m_anchorObject.transform.lossyScale.x == -1)
        {
            m_angleDependOffset.x = -m_acnhorSize.x;
        }

        m_position = gameObject.transform.position;
        m_position = m_anchorObject.transform.position;
        m_position.x += m_offset.x;
        m_position.y += m_offset.y;
        m_position.x += m_angleDependOffset.x;
        m_position.y += m_angleDependOffset.y;

        gameObject.transform.position = m_position;
    }

    public void SetAnchorObject(GameObject _obj)
    {
        m_anchorObject = _obj;
        // Grid cells are converted to world units at 0.05 each, so a sizeX of 20 gives a width of
        // 1.
        m_acnhorSize.x = m_anchorObject.GetComponent<GridElement>().sizeX * 0.05f;
        m_acnhorSize.y = m_anchorObject.GetComponent<GridElement>().sizeY * 0.05f;
    }

    public void SetOffset(Vector2 _offset)
    {
        m_offset = _offset;
    }

    public GameObject anchorObject
    {
        get { return m_anchorObject; }
    }

    public Vector2 anchorSize
    {
        get { return m_acnhorSize; }
    }
}
