/*
 * Tests a lobby slot's division choices against the shared Game.selectedDivisions, the end-of-game
 * dialog's voice line, colour, report and leave path, and a XenoButton's click sound and
 * navigation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyAndDialogTests : SceneTest
{
    [Fact]
    public void TheSlotAddsReplacesEmptiesAndKicksADivision()
    {
        // The dictionary is static and would keep entries from earlier tests, so it is emptied
        // first.
        Game.selectedDivisions.Clear();
        Assert.Contains("SlotButton: [ADD DIVISION]", Run("", "show Slot", "click ADD DIVISION", "click Holder", "click ALPHA DIVISION"));
        Assert.Same(Player.localPlayer.photonPlayer, Game.selectedDivisions[1]);
        Assert.Contains("Holder: [BRAVO DIVISION]", Run(null, "click Holder", "click BRAVO DIVISION", "show Slot"));
        // After switching to BRAVO only key 2 remains, so a slot holds one division at a time.
        Assert.Equal(new[] { 2 }, Game.selectedDivisions.Keys);
        Assert.Contains("Holder: [SELECT DIVISION]", Run(null, "click Holder", "click NONE", "show Slot"));
        Assert.Empty(Game.selectedDivisions);
        // KICK both empties the dictionary and resets the slot, and a later ADD DIVISION opens no
        // selection dialog.
        string shown = Run(null, "click Holder", "click CHARLIE DIVISION", "click KICK", "show Slot", "click ADD DIVISION", "show");
        Assert.Empty(Game.selectedDivisions);
        Assert.Contains("Slot: \n  SlotButton: [ADD DIVISION]\n", shown);
        Assert.Contains("Holder: [SELECT DIVISION]", shown);
        Assert.DoesNotContain("DivisionSelectionDialogBox", shown);
    }

    [Fact]
    public void TheVictoryDialogReportsAndLeaves()
    {
        Game.round = 3;
        Game.wave = 2;
        string shown = Run("game", "send Victory SetVictory true", "show Title", "send Victory SetVictory false", "show Victory", "click LEAVE", "click CLOSE", "show Victory");
        Assert.Contains("[audio] Voice plays victory at volume 1\nTitle: RGBA(0.000, 1.000, 0.000, 1.000) VICTORY\n", shown);
        Assert.Contains("[audio] Voice plays defeat at volume 1\nVictory: \n  Title: RGBA(1.000, 0.000, 0.000, 1.000) DEFEAT\n", shown);
        Assert.Contains("You made it to Round 3 of Wave 2.", shown);
        // LEAVE then CLOSE must end with leaving the room and loading scene 0.
        Assert.EndsWith("[photon] left the room\n[scene] loads scene 0\n", shown);
    }

    [Fact]
    public void AXenoButtonClicksAtTheAudioVolumeWithoutNavigation()
    {
        Assert.EndsWith("[audio] Audio plays click at volume 0.5\n", Run("", "set AudioVolume 0.5", "click PLAY"));
        XenoButton xeno = root.GetComponentInChildren<XenoButton>();
        Assert.Equal(Navigation.Mode.None, xeno.GetComponent<Button>().navigation.mode);
        // With no click sound, the same click prints nothing.
        xeno.clickSound = null;
        Assert.Equal("", Run(null, "click PLAY"));
    }
}
