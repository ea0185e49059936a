using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialog with a title, a text and buttons; Click tells which button was clicked.
/// </summary>
public class DialogBox : MonoBehaviour
{
    public delegate void ClickHandler(DialogBox box, int buttonClicked);

    public event ClickHandler Click;

    public Text title;

    public Text text;

    public List<Button> buttons = new List<Button>();

    void Awake()
    {
        foreach (Button b in buttons)
        {
            b.onClick.AddListener(() => DidClickButton(b));
        }
    }

    protected virtual void DidClickButton(Button b)
    {
        if (Click != null)
        {
            Click(this, buttons.IndexOf(b));
        }
    }

    public void Dismiss()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the "UI/DialogBox" prefab with one button a name; the buttons it has beyond those
    /// are hidden.
    /// </summary>
    public static DialogBox ShowDialog(string[] buttonNames, string title, ClickHandler handler, Color color, string text)
    {
        DialogBox box = Instantiate(Resources.Load<DialogBox>("UI/DialogBox"));
        box.title.text = title;
        box.title.color = color;
        box.text.text = text;
        for (int i = 0; i < box.buttons.Count; i++)
        {
            box.buttons[i].gameObject.SetActive(i < buttonNames.Length);
            if (i < buttonNames.Length)
            {
                box.buttons[i].GetComponentInChildren<Text>().text = buttonNames[i];
            }
        }
        box.Click += handler;
        return box;
    }
}
