using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// One button a division; a button past the list chooses none.
/// </summary>
public class DivisionSelectionDialogBox : DialogBox
{
    public delegate void SelectionHandler(DivisionSelectionDialogBox box, List<Division> selectedDivisions);

    public event SelectionHandler Selected;

    public List<Division> divisions = new List<Division>();

    protected override void DidClickButton(Button b)
    {
        int i = buttons.IndexOf(b);
        Selected(this, i < divisions.Count ? new List<Division> { divisions[i] } : new List<Division>());
    }
}
