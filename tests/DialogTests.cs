/*
 * Tests the callsign dialog and the low-quality option through typed console commands, checking
 * the printed scene, the quality calls and what a new start reads back from PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class DialogTests : SceneTest
{
    [Fact]
    public void TheNameDialogStoresTheCallsign()
    {
        string shown = Run("", "click CHANGE", "show NameSelectionDialog", "set NameInput Viper", "click OK", "show", "click BACK");
        Assert.Contains("NameInput: \"\"", shown);
        Assert.Contains("Callsign: Viper", shown);
        Assert.DoesNotContain("CALLSIGN", shown.Substring(shown.IndexOf("Callsign: Viper")));
        // Setting folder again rereads PlayerPrefs.txt and drops unsaved in-memory values, so the
        // next start sees only what was written to disk.
        PlayerPrefs.folder = folder;
        Assert.Contains("Callsign: Viper", Run("", "show Callsign"));
        // Keeping the same scene, confirming the dialog without typing a name shows the callsign
        // as NONE.
        Assert.Contains("Callsign: NONE", Run(null, "click CHANGE", "click OK", "show Callsign"));
    }

    [Fact]
    public void LowQualityWarnsOnlyInAGame()
    {
        string outside = Run("", "set LowQuality true", "show");
        Assert.Contains("[quality] level 0, expensive changes applied", outside);
        Assert.DoesNotContain("WARNING", outside);
        string game = Run("game", "set LowQuality false", "show DialogBox", "click OK", "show DialogBox");
        Assert.EndsWith("[quality] level 5, expensive changes on restart\nDialogBox: \n  Title: RGBA(1.000, 0.920, 0.016, 1.000) WARNING\n"
            + "  Text: You will have to restart your game for some of the\n    | changes to be applied.\n  BUTTON: [OK]\n", game);
        // The setting is changed, the game is quit, and the file is read back, so the next game
        // start must apply level 0 and show the box checked.
        Run("", "set LowQuality true", "quit");
        PlayerPrefs.folder = folder;
        string next = Run("game", "show LowQuality");
        Assert.Contains("[quality] level 0, expensive changes applied", next);
        Assert.Contains("LowQuality: [x]", next);
    }
}
