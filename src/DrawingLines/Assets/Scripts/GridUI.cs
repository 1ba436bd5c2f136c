/*
 * Each frame, picks rectangles by game mode, flattens their bounds into a float list, and pushes
 * it to the material of every child Image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridUI : MonoBehaviour
{
    [SerializeField]
    [Header("3-12 - режим пустыни; 0-3 - остальные режими")]
    private List<Rect> m_rect = new List<Rect>();

    private List<Image> m_materials = new List<Image>();
    private List<float> m_areas = new List<float>();


    // Start is called before the first frame update
    void Start()
    {
        // Collected once at start, so Images added as children later never receive the areas.
        m_materials = new List<Image>(GetComponentsInChildren<Image>());
    }

    // Update is called once per frame
    void Update()
    {
        GenerateArrayForShader();

        for (int i = 0; i < m_materials.Count; i++)
        {
            m_materials[i].material.SetFloatArray("_CutAreas", m_areas.ToArray());
            // This is the float count, four per rectangle, not the rectangle count.
            m_materials[i].material.SetInt("_countAreaVal", m_areas.Count);
            m_materials[i].SetMaterialDirty();
        }
    }

    private void GenerateArrayForShader()
    {
        // Очистка массива
        m_areas.Clear();

        int firstInedx = 0;
        int lastIndex = m_rect.Count;

        // Mode 3 takes index 1 to the end; other modes take indices 0–2, so m_rect needs at least
        // three entries.
        if (GameMode.GetGameMode() == 3)
        {
            firstInedx = 1;
        }
        else { lastIndex = 3; }

        for (int i = firstInedx; i < lastIndex; ++i)
        {
            // Order per rectangle is xMin, xMax, yMin, yMax; two rectangles give eight floats.
            m_areas.Add(m_rect[i].xMin);
            m_areas.Add(m_rect[i].xMax);
            m_areas.Add(m_rect[i].yMin);
            m_areas.Add(m_rect[i].yMax);
        }
    }

}
