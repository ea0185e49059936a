using UnityEngine.UI;

/// <summary>
/// Asks for the callsign; its button stores what was typed as the local player's name.
/// </summary>
public class NameSelectionDialog : DialogBox
{
    public InputField input;

    protected override void DidClickButton(Button b)
    {
        Player.LocalPlayerName = input.text;
        base.DidClickButton(b);
    }
}
