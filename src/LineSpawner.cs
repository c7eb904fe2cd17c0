/*
 * Removes the collider component of objects tagged "Creator" that enter this trigger.
 */
using UnityEngine;

public class LineSpawner : MonoBehaviour
{
    public LevelGenerator levelGenerator;

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject == null) return;
        if (!other.gameObject.CompareTag("Creator")) return;

        Destroy(other);
    }
}
