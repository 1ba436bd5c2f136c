/*
 * Receives 2D trigger entries for the laser but takes no action.
 */
using UnityEngine;

public class DeathRayLaser : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D _collider)
    {
    }
}
