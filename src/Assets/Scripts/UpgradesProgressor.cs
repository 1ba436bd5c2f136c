/*
 * Builds rows of dot images under this object and colors them to show a level. Start instantiates
 * m_maxDots copies of the prefab, wrapping after eight, then calls SetProgress(0) so all dots
 * start closed. Later SetProgress calls recolor the same dots and record whether every dot is lit,
 * which IsFull returns.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpgradesProgressor : MonoBehaviour
{
    public GameObject m_dotPrefab;

    private const int MAX_DOTS_IN_LINE = 8;

    public int m_maxDots = 5;

    public float size = 20;

    public float space = 4;

    private List<GameObject> m_dots = new List<GameObject>();

    private Color OPENED_COLOR = new Color(0, 1, 1);
    private Color CLOSED_COLOR = new Color(0, 0, 0);

    bool m_isFull = false;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < m_maxDots; i++)
        {
            float dopunkt_x = 0;
            float dopunkt_y = 0;

            // From index 8 on, a dot moves back one row width and down one step: with size 20 and
            // space 4, dot 9 sits at x = 216 - 192 = 24, y = -24, and all such dots share that
            // second row.
            if (i >= MAX_DOTS_IN_LINE)
            {
                dopunkt_x = MAX_DOTS_IN_LINE * (size + space);
                dopunkt_y = size + space;

            }

            Vector3 v = new Vector3(i * (size + space) - dopunkt_x, -dopunkt_y, 0);
            GameObject go = Instantiate(m_dotPrefab, v, new Quaternion(), transform);
            RectTransform rt = go.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(size, size);
            // Instantiate treated v as a world position, so it is applied again here as the local
            // position.
            go.transform.localPosition = v;
            m_dots.Add(go);
        }

        SetProgress(0);
    }

    public void SetProgress(int progress)
    {
        // Full stays true only if no dot falls into the else branch, so progress at or above the
        // dot count, or having zero dots, reports full.
        m_isFull = true;
        for (int i = 0; i < m_dots.Count; i++)
        {
            if (i < progress)
            {
                Image image = m_dots[i].transform.Find("quad").GetComponent<Image>();
                image.color = OPENED_COLOR;
            }
            else
            {
                Image image = m_dots[i].transform.Find("quad").GetComponent<Image>();
                m_isFull = false;
                image.color = CLOSED_COLOR;
            }
        }
    }

    public bool IsFull()
    {
        return m_isFull;
    }
}
