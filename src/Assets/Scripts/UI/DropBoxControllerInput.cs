/*
 * Keeps the gamepad-selected entry of an open dropdown in view by moving the list's Content object
 * 20 units per frame until the entry is inside a band below the list's top.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropBoxControllerInput:MonoBehaviour
{
    private RectTransform m_content;
    private float m_topPoint;
    private float m_bottomPoint;
    private float m_currentItemPos;

    private EventSystem m_eventSystem;

    void Start()
    {
        m_eventSystem = EventSystem.current;
    }


    void Update()
    {
        // Nothing happens unless a "Dropdown List" child exists and the selected object is a
        // direct child of its Content, that is, an entry of this list.
        if (transform.Find("Dropdown List") == null)
        {
            return;
        }
        if (m_eventSystem.currentSelectedGameObject == null)
        {
            return;
        }
        m_content = transform.Find("Dropdown List").Find("Viewport").Find("Content").GetComponent<RectTransform>();
        if (m_eventSystem.currentSelectedGameObject.transform.parent != m_content.transform)
        {
            return;
        }
        // The band runs from the list's world y down by its height times 2/100. Below the band the
        // content moves up 20; above it, down 20. This repeats each frame until the entry is back
        // inside.
        m_topPoint = transform.Find("Dropdown List").position.y ;
        m_bottomPoint = m_topPoint-transform.Find("Dropdown List").GetComponent<RectTransform>().sizeDelta.y*2/100f;
        m_currentItemPos = m_eventSystem.currentSelectedGameObject.transform.position.y;

        if (m_currentItemPos < m_bottomPoint)
        {
            m_content.localPosition = new Vector3(m_content.localPosition.x, m_content.localPosition.y + 20f, 0);
        }
        if (m_currentItemPos > m_topPoint)
        {
            m_content.localPosition = new Vector3(m_content.localPosition.x, m_content.localPosition.y - 20f, 0);
        }
    }
}
