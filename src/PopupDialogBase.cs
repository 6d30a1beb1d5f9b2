/*
 * Keeps the canvas that a dialog belongs to and sends showing and closing through it, so
 * SetDialogCanvas must be called before ShowDialog or any close.
 */
using System;
using UnityEngine;

/// <summary>
/// Base of every dialog. Showing and closing go through the GeneralInterfaceCanvas that the dialog
/// was created on.
/// </summary>
public class PopupDialogBase : MonoBehaviour
{
    [Tooltip("Escape closes the dialog")]
    public bool defaultCloseKeysEnabled = true;

    /// <summary>
    /// Receives the close result through InvokeActionAfterDone; when it is null, nothing is called.
    /// </summary>
    public Action<PopupDialogResult> actionAfterDone;

    private GeneralInterfaceCanvas _dialogCanvas;

    protected virtual void Awake()
    {
    }

    public void SetDialogCanvas(GeneralInterfaceCanvas dialogCanvas)
    {
        _dialogCanvas = dialogCanvas;
    }

    public virtual void ShowDialog()
    {
        _dialogCanvas.ShowDialog(this);
    }

    /// <summary>
    /// Closing without a choice, as Escape does, gives the None result.
    /// </summary>
    public void CmdClose()
    {
        CloseDialog(PopupDialogResult.None);
    }

    protected void CloseDialog(PopupDialogResult result)
    {
        _dialogCanvas.CloseDialog(this, result);
    }

    public void InvokeActionAfterDone(PopupDialogResult result)
    {
        if (actionAfterDone != null)
        {
            actionAfterDone(result);
        }
    }
}
