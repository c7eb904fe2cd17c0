/*
 * Destroys its game object once no camera renders it anymore.
 */
using UnityEngine;

public class VisibilityTracker : MonoBehaviour
{
    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
