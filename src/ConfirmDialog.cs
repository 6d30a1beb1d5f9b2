using UnityEngine.UI;

/// <summary>
/// Yes/No question. Yes and No close with their result, Escape with None.
/// </summary>
public class ConfirmDialog : PopupDialogBase
{
    public Text titleText;
    public Text questionText;

    /// <summary>
    /// A null title hides the title line.
    /// </summary>
    public void InitDialog(string title, string question)
    {
        titleText.gameObject.SetActive(title != null);
        titleText.text = title ?? string.Empty;
        questionText.text = question;
    }

    public void CmdYes()
    {
        CloseDialog(PopupDialogResult.Yes);
    }

    public void CmdNo()
    {
        CloseDialog(PopupDialogResult.No);
    }
}
