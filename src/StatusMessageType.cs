/// <summary>
/// Kind of a status message; its value indexes StatusPanel.messageColors.
/// </summary>
public enum StatusMessageType
{
    NORMAL = 0
}
