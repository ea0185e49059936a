using UnityEngine;

/// <summary>
/// The player's settings; changes are kept until Save writes them for the next start.
/// </summary>
public static class Options
{
    public static Option<bool> autoSkipCombat = new Option<bool>("autoSkipCombat", false);

    public static Option<bool> disableAnimation = new Option<bool>("disableAnimation", false);

    public static Option<bool> lowQuality = new Option<bool>("lowQuality", false);

    public static Option<bool> hoverZoomMode = new Option<bool>("hoverZoomMode", false);

    public static Option<bool> staticCameraMode = new Option<bool>("staticCameraMode", false);

    public static Option<float> zoomSensitivity = new Option<float>("zoomSensitivity", 1f);

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
