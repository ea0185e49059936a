/*
 * Tests that option changes are saved on BACK, pause and quit and read back after PlayerPrefs is
 * reloaded from disk, and that some controls are disabled in a game or the tutorial.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : SceneTest
{
    [Fact]
    public void ChangedSettingsAreSavedOnCloseAndShownOnTheNextStart()
    {
        // BACK closes the options, and the values are then reloaded from disk below.
        Run("", "set AudioVolume 0.25", "set MusicVolume 0.5", "set AutoSkipCombat true", "set DisableAnimation true", "set StaticCamera true", "set ZoomSensitivity 2", "click BACK");
        Assert.Equal(0.25f, SoundManager.AudioVolume);
        PlayerPrefs.folder = folder;
        string shown = Run("", "show Options", "send ZoomRow SetActive true", "show ZoomSensitivity");
        Assert.Contains("AudioVolume: 0.25\n  MusicVolume: 0.5\n  AutoSkipCombat: [x]\n  DisableAnimation: [x]\n  LowQuality: [ ]\n  StaticCamera: [x]\n  Callsign: NONE", shown);
        Assert.Contains("ZoomSensitivity: 2", shown);
    }

    [Theory]
    [InlineData("pause")]
    [InlineData("quit")]
    public void PausingOrQuittingSaves(string command)
    {
        Run("", "set AutoSkipCombat true", command);
        PlayerPrefs.folder = folder;
        Assert.True(Options.autoSkipCombat);
    }

    [Fact]
    public void WhatCanBeUsedDependsOnTheGame()
    {
        // Outside a game CHANGE is usable and neither Quit nor HoverZoom appears; in a game CHANGE
        // is disabled and QUIT quits; in the tutorial StaticCamera is disabled.
        string outside = Run("", "show Options");
        Assert.Contains("Change: [CHANGE]\n", outside);
        Assert.DoesNotContain("Quit", outside);
        Assert.DoesNotContain("HoverZoom", outside);
        string game = Run("game", "show Options", "click QUIT");
        Assert.Contains("Change: [CHANGE] (can't be used)", game);
        Assert.Contains("StaticCamera: [ ]\n", game);
        Assert.Contains("[app] quit", game);
        Assert.Contains("StaticCamera: [ ] (can't be used)", Run("tutorial", "show Options"));
    }
}
