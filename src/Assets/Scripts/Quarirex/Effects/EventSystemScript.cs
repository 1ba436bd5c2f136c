/*
 * Attaches a behaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemScript : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
