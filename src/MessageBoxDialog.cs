using UnityEngine.UI;

/// <summary>
/// Message with an OK button, which closes with Ok; Escape closes with None.
/// </summary>
public class MessageBoxDialog : PopupDialogBase
{
    public Text titleText;
    public Text messageText;

    /// <summary>
    /// A null title hides the title line.
    /// </summary>
    public void InitDialog(string title, string message)
    {
        titleText.gameObject.SetActive(title != null);
        titleText.text = title ?? string.Empty;
        messageText.text = message;
    }

    public void CmdOk()
    {
        CloseDialog(PopupDialogResult.Ok);
    }
}
