/*
 * Builds the scene's object tree by hand, then feeds standard input to the Engine command loop.
 * Build first tears down any previous root, then assembles every object under one inactive root.
 * It assigns each component's references and adds each UI listener, and only then activates the
 * root. The mode argument decides whether a Game or a TutorialGame joins the tree.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene's objects as a scene file would hold and wire them, then
/// hands standard input to the engine stand-in's command loop.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The current scene's root, kept between calls so the next Build can destroy it before making
    /// a new one.
    /// </summary>
    static GameObject root;

    public static void Main(string[] args)
    {
        // Without an argument the mode is empty, so the scene gets neither a Game nor a
        // TutorialGame.
        Build(args.Length > 0 ? args[0] : "");
        Engine.Run(System.Console.In);
    }

    /// <summary>
    /// Builds the scene anew; mode "game" or "tutorial" adds a running Game or TutorialGame.
    /// </summary>
    public static GameObject Build(string mode)
    {
        // Registers the UI prefabs in Resources before anything in the scene can load them;
        // repeated Builds skip the work, since Start returns at once after its first run.
        Engine.Start();
        if (root)
        {
            Object.Destroy(root);
        }
        root = new GameObject("Scene");
        // Kept inactive until every reference below is assigned: as in Unity, components on an
        // inactive object wait for activation to run Awake. SoundManager.Awake, for one, sets the
        // volume of all three AudioSources, which don't exist yet at this point.
        root.SetActive(false);
        Transform t = root.transform;

        Prefabs.Add<XenoShyftApp>(t, "App");
        SoundManager sound = Prefabs.Add<SoundManager>(t, "Sound");
        sound.audioSource = Prefabs.Add<AudioSource>(sound.transform, "Audio");
        sound.voiceSource = Prefabs.Add<AudioSource>(sound.transform, "Voice");
        sound.musicSource = Prefabs.Add<AudioSource>(sound.transform, "Music");
        if (mode == "game")
        {
            // TutorialGame derives from Game, so in either mode Game.Awake sets Game.instance once
            // the root activates.
            Prefabs.Add<Game>(t, "Game");
        }
        if (mode == "tutorial")
        {
            Prefabs.Add<TutorialGame>(t, "Game");
        }

        StatusPanel status = Prefabs.Add<StatusPanel>(t, "Status");
        status.gameObject.AddComponent<Animation>();
        status.backgroundImage = status.gameObject.AddComponent<Image>();
        status.statusLabel = Prefabs.AddLabel(status.transform, "StatusLabel", "");
        // One color at index 0, matching StatusMessageType.NORMAL, the only message type.
        status.messageColors = new Color[] { new Color(0.2f, 0.2f, 0.2f) };
        status.news = new List<string> { "Mining output is up this week.", "New divisions are ready in the lobby." };

        OptionsScreen options = Prefabs.Add<OptionsScreen>(t, "Options");
        Transform o = options.transform;
        options.audioSlider = Prefabs.Add<Slider>(o, "AudioVolume");
        options.audioSlider.onValueChanged.AddListener(options.AudioVolume);
        options.musicSlider = Prefabs.Add<Slider>(o, "MusicVolume");
        options.musicSlider.onValueChanged.AddListener(options.MusicVolume);
        options.zoomSensitivitySlider = Prefabs.Add<Slider>(Prefabs.Add<Image>(o, "ZoomRow").transform, "ZoomSensitivity");
        options.zoomSensitivitySlider.onValueChanged.AddListener(options.ZoomSensitivity);
        options.skipToggle = Prefabs.Add<Toggle>(o, "AutoSkipCombat");
        options.skipToggle.onValueChanged.AddListener(options.SkipToggleChanged);
        options.disableAnimToggle = Prefabs.Add<Toggle>(o, "DisableAnimation");
        options.disableAnimToggle.onValueChanged.AddListener(options.DisableAnimToggleChanged);
        options.lowQualityToggle = Prefabs.Add<Toggle>(o, "LowQuality");
        options.lowQualityToggle.onValueChanged.AddListener(options.LowQualityToggleChanged);
        options.staticCameraModeToggle = Prefabs.Add<Toggle>(o, "StaticCamera");
        options.staticCameraModeToggle.onValueChanged.AddListener(options.StaticCameraToggleChanged);
        options.hoverZoomToggle = Prefabs.Add<Toggle>(o, "HoverZoom");
        options.hoverZoomToggle.onValueChanged.AddListener(options.HoverZoomToggleChanged);
        options.callsignLabel = Prefabs.AddLabel(o, "Callsign", "");
        options.btCAllSign = Prefabs.AddButton(o, "Change", "CHANGE");
        // Each button passes its own name; the handler below reacts to Back and Quit but does
        // nothing for Change.
        options.btCAllSign.onClick.AddListener(() => options.OnButtonClick("Change"));
        Prefabs.AddButton(o, "Back", "BACK").onClick.AddListener(() => options.OnButtonClick("Back"));
        options.btQuit = Prefabs.AddButton(o, "Quit", "QUIT");
        options.btQuit.onClick.AddListener(() => options.OnButtonClick("Quit"));
        // The screen's owner: Back closes it, Quit quits the app.
        options.OptionsHandler += (screen, buttonName) =>
        {
            if (buttonName == "Back")
            {
                screen.gameObject.SetActive(false);
            }
            if (buttonName == "Quit")
            {
                Application.Quit();
            }
        };

        // Narrower at the top than at the bottom; the text fills it from the bottom up.
        PolygonMask mask = Prefabs.Add<PolygonMask>(t, "Mask");
        // The mask points are local to its centre. The bottom edge runs from x -120 to 120 at y
        // -80, the full 240 width. The top edge runs from -50 to 50 at y 80, only 100 wide.
        mask.rectTransform.sizeDelta = new Vector2(240, 160);
        mask.points = new Vector2[] { new Vector2(-120, -80), new Vector2(120, -80), new Vector2(50, 80), new Vector2(-50, 80) };
        TextBox box = Prefabs.Add<TextBox>(mask.transform, "TextBox");
        box.mask = mask;
        box.alignment = TextAnchor.LowerCenter;
        box.rectTransform.sizeDelta = new Vector2(240, 160);
        // A pivot at the bottom centre with local y -80 puts the box's bottom edge on the mask's
        // bottom edge, so lower-centre text starts on the widest row.
        box.rectTransform.pivot = new Vector2(0.5f, 0);
        box.rectTransform.localPosition = new Vector3(0, -80, 0);
        box.text = "Commander, the drop ships have landed and the hive is waking below the mining outpost.";

        SoloPlayerPanel slot = Prefabs.Add<SoloPlayerPanel>(t, "Slot");
        Transform s = slot.transform;
        slot.muteButton = Prefabs.AddButton(s, "Mute", "MUTE");
        slot.reportButton = Prefabs.AddButton(s, "Report", "REPORT");
        slot.readyLabel = Prefabs.AddLabel(s, "Ready", "READY");
        slot.nameLabel = Prefabs.AddLabel(s, "PlayerName", "");
        slot.slotButton = Prefabs.AddButton(s, "SlotButton", "ADD DIVISION");
        slot.slotButtonText = slot.slotButton.GetComponentInChildren<Text>();
        // The slot button only sets open; what opening does is left to SoloPlayerPanel's override.
        slot.slotButton.onClick.AddListener(() => slot.open = true);
        slot.divisionHolder = Prefabs.AddButton(s, "Holder", "SELECT DIVISION");
        slot.divisionHolder.onClick.AddListener(slot.SelectDivision);
        slot.kickButton = Prefabs.AddButton(s, "Kick", "KICK");
        slot.kickButton.onClick.AddListener(slot.Kick);

        // Title and text start empty; LEAVE is button 0 and CLOSE is button 1, the indexes
        // DialogBox.Click reports.
        VictoryDialog victory = Prefabs.AddDialog<VictoryDialog>(t, "Victory", "", "", "LEAVE", "CLOSE");
        victory.victoryAudio = new AudioClip { name = "victory" };
        victory.defeatAudio = new AudioClip { name = "defeat" };
        victory.text.rectTransform.sizeDelta = new Vector2(560, 200);

        Prefabs.AddButton(t, "Play", "PLAY").gameObject.AddComponent<XenoButton>().clickSound = new AudioClip { name = "click" };

        root.SetActive(true);
        return root;
    }
}
