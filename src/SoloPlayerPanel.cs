/*
 * Lobby slot for a single local player picking divisions. The player-management controls inherited
 * from LobbyPlayerPanel are hidden, and the slot holds at most one Division. Opening the slot
 * shows the division area and the kick button. The division selection callback removes any
 * previous division from the game, registers the first selected one for the local player and
 * displays it. Kick closes the slot and removes the held division.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoloPlayerPanel : LobbyPlayerPanel
{
    protected Division division;

	/// <summary>
	/// Mute, report, kick and ready controls have no use for a solo slot. The division area stays
	/// hidden until the slot is opened.
	/// </summary>
	void Awake()
	{
        muteButton.gameObject.SetActive(false);
        reportButton.gameObject.SetActive(false);
        kickButton.gameObject.SetActive(false);
        readyLabel.gameObject.SetActive(false);
        divisionHolder.gameObject.SetActive(false);
        nameLabel.text = string.Empty;
    }

    /// <summary>
    /// Stores the player with no further side effects.
    /// </summary>
    public override Player player
    {
        get
        {
            return _player;
        }
        set
        {
            _player = value;
        }
    }

    /// <summary>
    /// Closing first brings back the ADD DIVISION button. With no division held, nothing else
    /// happens.
    /// </summary>
    public override void Kick()
    {
        open = false;
        if (division)
        {
            division.RemoveFromGame();
            division = null;
            UpdateDivision(division);
        }
    }

    /// <summary>
    /// The old division is removed even when the selection is empty, which leaves the slot showing
    /// none. Only the first selected entry is used. It is registered with Game for the local
    /// player's Photon player before the Division setter shows it.
    /// </summary>
    protected override void DivisionSelectHandler(DivisionSelectionDialogBox box, List<Division> selectedDivisions)
    {
        if (division)
        {
            division.RemoveFromGame();
        }
        division = null;
        UpdateDivision(division);

        if (selectedDivisions.Count > 0 && selectedDivisions[0])
        {
            Game.SelectDivision(selectedDivisions[0].id, Player.localPlayer.photonPlayer);
            Division = selectedDivisions[0];
        }
        box.Dismiss();
    }

    /// <summary>
    /// When open, the slot button is hidden and the kick button shown, so Kick is the way back.
    /// When closed, the slot button returns labelled ADD DIVISION.
    /// </summary>
    public override bool open
    {
        get
        {
            return _open;
        }
        set
        {
            _open = value;
            
            if (_open)
            {
                divisionHolder.gameObject.SetActive(true);
                slotButtonText.text = "CLOSE SLOT";
                slotButton.gameObject.SetActive(false);
                kickButton.gameObject.SetActive(true);
            }
            else
            {
                slotButtonText.text = "ADD DIVISION";
                divisionHolder.gameObject.SetActive(false);
                slotButton.gameObject.SetActive(true);
                kickButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike Kick and the selection handler, the setter does not remove the previous division from
    /// the game. It only swaps what the panel shows.
    /// </summary>
    public Division Division
    {
        get
        {
            return division;
        }
        set
        {
            division = value;
            divisionHolder.gameObject.SetActive(true);
            UpdateDivision(division); 
        }
    }

}
