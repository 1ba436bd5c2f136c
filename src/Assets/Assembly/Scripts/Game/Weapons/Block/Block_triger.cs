/*
 * Sends its side number, from 1 to 4 or -1 for NONE, to achievement 103 progress on every trigger
 * entry.
 */
using UnityEngine;

public class Block_triger : MonoBehaviour
{
    public enum TrigerType
    {
        NONE = -1,
        LEFT = 1,
        TOP,
        RIGHT,
        BOTTOM,
    }

    public TrigerType m_type = TrigerType.NONE;

    private void OnTriggerEnter2D(Collider2D other)
    {
        Achievement103.Progress((int)m_type);
    }
}
