using UnityEngine;

/// <summary>
/// The saved progress and settings, kept in PlayerPrefs.
/// </summary>
public static class SaveLoadManager
{
    // The level files that ship under Resources/Level.
    private const string defaultLevelOrder = "1,2,3,750";

    public static int getLevel()
    {
        return PlayerPrefs.GetInt("level", 1);
    }

    public static void increaseLevel()
    {
        PlayerPrefs.SetInt("level", getLevel() + 1);
    }

    public static string getLevelOrder()
    {
        return PlayerPrefs.GetString("levelOrder", defaultLevelOrder);
    }

    /// <summary>
    /// 0 is a low end device.
    /// </summary>
    public static int getHighEndDevice()
    {
        return PlayerPrefs.GetInt("highEndDevice", 0);
    }

    public static int getAdminRights()
    {
        return PlayerPrefs.GetInt("adminRights", 0);
    }

    public static bool hasNoAds()
    {
        return PlayerPrefs.GetInt("noAds", 0) == 1;
    }

    public static bool vibrationActive()
    {
        return PlayerPrefs.GetInt("vibration", 1) == 1;
    }

    public static void setVibrationStatus(bool isActive)
    {
        PlayerPrefs.SetInt("vibration", isActive ? 1 : 0);
    }
}
