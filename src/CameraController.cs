/*
 * Holds the main camera; Scene.Build assigns it, and GameManager reaches it through its
 * cameraController.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera mainCam;
}
