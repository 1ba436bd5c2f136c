/*
 * Table trigger callback that only returns early when a collider named blade enters.
 */
using UnityEngine;

public class AxealityTable : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D _collider)
    {
        if (_collider.gameObject.name == "blade")
            return;
    }
}
