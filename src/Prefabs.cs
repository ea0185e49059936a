using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs loaded by path, built as the editor saves them and registered with Resources when
/// the engine starts; kept under an inactive holder, so only their copies wake.
/// </summary>
public static class Prefabs
{
    [RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        GameObject holder = new GameObject("Prefabs");
        holder.SetActive(false);
        Transform t = holder.transform;

        Resources.assets["UI/DialogBox"] = AddDialog<DialogBox>(t, "DialogBox", "", "", "BUTTON", "BUTTON", "BUTTON").gameObject;

        NameSelectionDialog names = AddDialog<NameSelectionDialog>(t, "NameSelectionDialog", "CALLSIGN", "Type your callsign.", "OK");
        names.input = Add<InputField>(names.transform, "NameInput");
        Resources.assets["UI/NameSelectionDialog"] = names.gameObject;

        // The divisions stay outside the dialog, so dismissing it destroys none of them.
        string[] labels = { "ALPHA DIVISION", "BRAVO DIVISION", "CHARLIE DIVISION", "NONE" };
        DivisionSelectionDialogBox divisions = AddDialog<DivisionSelectionDialogBox>(t, "DivisionSelectionDialogBox", "DIVISION", "Choose your division.", labels);
        for (int i = 0; i < labels.Length - 1; i++)
        {
            Division division = Add<Division>(t, labels[i]);
            division.id = i + 1;
            divisions.divisions.Add(division);
        }
        Resources.assets["UI/DivisionSelectionDialogBox"] = divisions.gameObject;
    }

    public static T Add<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    public static Text AddLabel(Transform parent, string name, string text)
    {
        Text label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    public static Button AddButton(Transform parent, string name, string label)
    {
        Button button = Add<Button>(parent, name);
        AddLabel(button.transform, "Label", label);
        return button;
    }

    /// <summary>
    /// A dialog with its title, its text and a button a label.
    /// </summary>
    public static T AddDialog<T>(Transform parent, string name, string title, string text, params string[] buttons) where T : DialogBox
    {
        T box = Add<T>(parent, name);
        box.title = AddLabel(box.transform, "Title", title);
        box.text = AddLabel(box.transform, "Text", text);
        foreach (string label in buttons)
        {
            box.buttons.Add(AddButton(box.transform, label, label));
        }
        return box;
    }
}
