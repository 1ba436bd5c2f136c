/*
 * Component with an empty Start, so it adds no behavior at runtime.
 */
using UnityEngine;

public class RotationDirrection : MonoBehaviour
{
    void Start()
    {
    }
}
