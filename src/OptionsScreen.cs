/*
 * Backs the options menu. OnEnable copies the current sound volumes, option values and player
 * callsign into the sliders, toggles and label. The public handlers are wired to those controls
 * and write each change straight back to the SoundManager or to the Options values. Changes are
 * saved by Options.Save when the screen is disabled, when the application is paused and when it
 * quits. Whether Game.instance is set, that is whether a game is running, decides which controls
 * are enabled or shown. OnButtonClick opens the name dialog for "Change" and then passes every
 * button name on to OptionsHandler subscribers, who decide what the button means.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsScreen : MonoBehaviour
{
	/// <summary>
	/// Receives this screen and the exact string that was passed to OnButtonClick.
	/// </summary>
	public delegate void OptionsClosedHandler(OptionsScreen optionsScreen, string buttonName);

	public event OptionsClosedHandler OptionsHandler;

	public Slider audioSlider;

	public Slider musicSlider;

	public Slider zoomSensitivitySlider;

	public Text callsignLabel;

	public Toggle skipToggle;

	public Toggle disableAnimToggle;

	public Toggle lowQualityToggle;

	public Toggle staticCameraModeToggle;

	public Toggle hoverZoomToggle;

	public Button btCAllSign;

	public Button btQuit;
	
	// Use this for initialization
	void Awake ()
	{
        // The hover-zoom toggle is hidden, and so is the whole parent of the sensitivity slider,
        // which takes any label with it. OnEnable still loads both values.
        hoverZoomToggle.gameObject.SetActive(false);
        zoomSensitivitySlider.transform.parent.gameObject.SetActive(false);
        // The callsign can only be changed outside a game. While Game.instance is set, the button
        // is disabled.
        btCAllSign.interactable = !Game.instance;
    }

    /// <summary>
    /// Runs every time the screen is shown, so the controls reflect values that changed while it
    /// was hidden. Setting Slider.value and Toggle.isOn fires their change events, so any handler
    /// wired below receives the same value back.
    /// </summary>
    void OnEnable()
    {
        audioSlider.value = SoundManager.AudioVolume;
        musicSlider.value = SoundManager.MusicVolume;
        skipToggle.isOn = Options.autoSkipCombat.Value;
        disableAnimToggle.isOn = Options.disableAnimation.Value;
        lowQualityToggle.isOn = Options.lowQuality.Value;
        hoverZoomToggle.isOn = Options.hoverZoomMode.Value;
        staticCameraModeToggle.isOn = Options.staticCameraMode.Value;
        
        // The static camera option is locked only during a tutorial game. It is editable in other
        // games and when no game exists.
        if (Game.instance && (Game.instance as TutorialGame)) {
            staticCameraModeToggle.interactable = false;
        } else {
            staticCameraModeToggle.interactable = true;
        }
        
        // An empty name is shown as NONE.
        callsignLabel.text = Player.LocalPlayerName == string.Empty ? "NONE" : Player.LocalPlayerName;
        zoomSensitivitySlider.value = Options.zoomSensitivity;
        // Quit is offered only while a game is running.
        btQuit.gameObject.SetActive(Game.instance != null);
    }

    /// <summary>
    /// Saving here covers every way the screen gets hidden, so edits made through the handlers
    /// persist without a separate save button.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("OptionsScreen being disabled, saving");
        Options.Save();
    }

    /// <summary>
    /// Saving on pause covers an application that is suspended and then ended without reaching
    /// OnApplicationQuit.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            Options.Save();
        }
    }

    void OnApplicationQuit()
    {
        Options.Save();
    }

    public void MusicVolume(float vol)
    {
        SoundManager.MusicVolume = vol;
    }

    public void AudioVolume(float vol)
    {
        SoundManager.AudioVolume = vol;
    }

    public void ZoomSensitivity(float sensitivity)
    {
        Options.zoomSensitivity.Value = sensitivity;
    }

    public void SkipToggleChanged(bool val)
    {
        Options.autoSkipCombat.Value = val;
    }

    public void DisableAnimToggleChanged(bool val)
    {
        Options.disableAnimation.Value = val;
    }

    /// <summary>
    /// Inside a game, changing this option pops a warning that a restart is needed. Outside a game
    /// there is no warning. SetLowQuality gets the new value and true when no game is running.
    /// </summary>
    public void LowQualityToggleChanged(bool val)
    {
        if (Game.instance && val != Options.lowQuality)
        {
            DialogBox.ShowDialog(new string[]{"OK"}, "WARNING", (box, buttonClicked) => {
                box.Dismiss();
            }, Color.yellow, "You will have to restart your game for some of the changes to be applied.");
        }
        
		XenoShyftApp.instance.SetLowQuality(val, Game.instance == null);
    }

    public void HoverZoomToggleChanged(bool val)
    {
        Options.hoverZoomMode.Value = val;
    }

    public void StaticCameraToggleChanged(bool val)
    {
        Options.staticCameraMode.Value = val;
    }

    public void OnButtonClick(string buttonName)
    {
        if (buttonName == "Change")
        {
            // Loads the dialog prefab from Resources and spawns a copy. When the dialog is
            // clicked, the label is refreshed with the possibly new name before the dialog is
            // dismissed.
            NameSelectionDialog box = Resources.Load<NameSelectionDialog>("UI/NameSelectionDialog");
            box = Instantiate<NameSelectionDialog>(box);
            box.Click += (dialogBox, buttonClicked) => {
                callsignLabel.text = Player.LocalPlayerName == string.Empty ? "NONE" : Player.LocalPlayerName;
                box.Dismiss();
            };
        }
        
        // Every button, "Change" included, is reported. The null check covers the case where
        // nobody has subscribed.
        if (OptionsHandler != null)
        {
            OptionsHandler(this, buttonName);
        }
    }
}
