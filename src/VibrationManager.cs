/*
 * Vibrates the handheld only when the saved vibration setting is on.
 */
using UnityEngine;

public class VibrationManager : MonoBehaviour
{
    public static void Vibrate(HapticTypes type) {
        if (!SaveLoadManager.vibrationActive()) return;
        Handheld.Vibrate();
    }
}
