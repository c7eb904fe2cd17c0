/*
 * Places, scales and turns a hole obstacle in one call; the rotation about z adds to any rotation
 * the hole already has.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public void SetAppearance(Vector3 scale, Vector3 position, int rotation)
    {
        transform.position = position;
        transform.localScale = scale;
        transform.Rotate(0, 0, rotation);
    }
}
