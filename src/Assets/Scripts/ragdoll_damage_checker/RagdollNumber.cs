/*
 * Sets the renderer's sorting layer and order, which UpdateLayer can override, and shows an
 * integer in the TextMesh found on each update.
 */
using UnityEngine;

public class RagdollNumber : MonoBehaviour
{
    TextMesh m_text;

    Renderer m_r;

    void Awake()
    {
        m_r = GetComponent<Renderer>();

        m_r.sortingOrder = 6;
        m_r.sortingLayerName = "Ragdoll";
    }

    public void UpdateLayer(string name, int id)
    {
        m_r.sortingOrder = id;
        m_r.sortingLayerName = name;
    }

    public void UpdateNumber(int n)
    {
        m_text = GetComponent<TextMesh>();

        m_text.text = "" + n;
    }
}
