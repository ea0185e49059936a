/*
 * Tests the status panel frame by frame: its letter-by-letter typing, the news shown after queued
 * messages, catching up on long frames, and its enter and exit animations.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StatusPanelTests : SceneTest
{
    /// <summary>
    /// Runs frames and records each new non-empty label text, so blank gaps and unchanged frames
    /// are left out.
    /// </summary>
    List<string> Typed(int frames)
    {
        var label = root.GetComponentInChildren<StatusPanel>().statusLabel;
        var seen = new List<string>();
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            if (label.text != "" && seen.LastOrDefault() != label.text)
            {
                seen.Add(label.text);
            }
        }
        return seen;
    }

    [Fact]
    public void QueuedMessagesAreTypedWholeAndInOrderThenTheNews()
    {
        Run("", "send Status ShowMessage Incoming wave", "send Status ShowMessage Hold the line");
        string[] messages = { "Incoming wave", "Hold the line", root.GetComponentInChildren<StatusPanel>().news[0] };
        Assert.Equal(messages.SelectMany(m => Enumerable.Range(1, m.Length).Select(n => m.Substring(0, n))), Typed(400));
    }

    [Fact]
    public void AMessageWithoutDisplayTimeCatchesUpOnLongFrames()
    {
        Run("");
        StatusPanel.ShowMessage("abcdefgh", StatusMessageType.NORMAL, 0);
        // With 0.05 s frames three characters appear per frame, and the last frame adds the
        // remaining two; frameTime is static, so finally puts back 0.02 for later tests.
        Engine.frameTime = 0.05f;
        try
        {
            Assert.Equal(new[] { "abc", "abcdef", "abcdefgh" }, Typed(5));
        }
        finally
        {
            Engine.frameTime = 0.02f;
        }
    }

    [Fact]
    public void ToggleAnimatesOnlyARealChange()
    {
        // Repeating a toggle to the state it already has plays nothing, so the output ends with
        // one exit and one enter animation.
        Assert.EndsWith("[quality] level 5, expensive changes applied\n[animation] Status plays NewsPanelExit\n[animation] Status plays NewsPanelEnter\n",
            Run("", "send Status Toggle false", "send Status Toggle false", "send Status Toggle true", "send Status Toggle true"));
    }
}
