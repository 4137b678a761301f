/*
 * Receives 2D trigger-enter events and checks whether the entering collider belongs to a
 * rigidbody.
 */
using UnityEngine;

public class WaterDetector : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.attachedRigidbody != null)
        {
        }
    }
}
