using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's slot in the lobby: the division holder's click opens the division dialog.
/// </summary>
public abstract class LobbyPlayerPanel : MonoBehaviour
{
    public Button muteButton;

    public Button reportButton;

    public Button kickButton;

    public Button slotButton;

    public Button divisionHolder;

    public Text readyLabel;

    public Text nameLabel;

    public Text slotButtonText;

    protected Player _player;

    protected bool _open;

    public abstract Player player { get; set; }

    public abstract bool open { get; set; }

    public abstract void Kick();

    protected abstract void DivisionSelectHandler(DivisionSelectionDialogBox box, List<Division> selectedDivisions);

    public void SelectDivision()
    {
        DivisionSelectionDialogBox box = Instantiate(Resources.Load<DivisionSelectionDialogBox>("UI/DivisionSelectionDialogBox"));
        box.Selected += DivisionSelectHandler;
    }

    /// <summary>
    /// Shows the division's name in the holder.
    /// </summary>
    public void UpdateDivision(Division division)
    {
        divisionHolder.GetComponentInChildren<Text>().text = division ? division.name : "SELECT DIVISION";
    }
}
