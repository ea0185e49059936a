using UnityEngine;

/// <summary>
/// The app: applies the stored quality option when it starts.
/// </summary>
public class XenoShyftApp : MonoBehaviour
{
    public static XenoShyftApp instance;

    void Awake()
    {
        instance = this;
        SetLowQuality(Options.lowQuality, true);
    }

    /// <summary>
    /// Stores the option and sets the lowest or the highest quality level; the expensive changes
    /// only when applyNow.
    /// </summary>
    public void SetLowQuality(bool lowQuality, bool applyNow)
    {
        Options.lowQuality.Value = lowQuality;
        QualitySettings.SetQualityLevel(lowQuality ? 0 : 5, applyNow);
    }
}
