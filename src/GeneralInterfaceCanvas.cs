/*
 * Keeps open popup dialogs on a stack, so only the top one can be closed, either by Escape or by
 * CloseDialog. ShowDialog activates this canvas, pushes the dialog, plays a sound, enables UI
 * input and fades the dialog in. CloseDialog pops the dialog at once but finishes in a coroutine,
 * which fades it out, runs the dialog's done action with the result and destroys it. The canvas
 * turns itself off only when no dialog is open and none is still fading out.
 */
using System.Collections.Generic;
using Common;
using Shared;
using UnityEngine;

public class GeneralInterfaceCanvas : SingletonMonoBehaviour<GeneralInterfaceCanvas>
{
    private readonly Stack<PopupDialogBase> _popupDialogs = new Stack<PopupDialogBase>();
    private int _closingDialogsCount;

    protected void Awake()
    {
        // The camera is assigned only in play mode.
        if (Application.isPlaying) GetComponent<Canvas>().worldCamera = GlobalManager.GetUiCamera();
    }

    public PopupDialogBase topDialog
    {
        get { return _popupDialogs.Count == 0 ? null : _popupDialogs.Peek();  }
    }

    public int activeDialogsCount
    {
        get { return _popupDialogs.Count; }
    }

    protected void Update()
    {
        PopupDialogBase dialog = topDialog;
        if (dialog != null && dialog.defaultCloseKeysEnabled && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseDialog(dialog);
        }
    }

    public void ShowDialog(PopupDialogBase dialog, float fadeTime = 0.3f)
    {
        gameObject.SetActive(true);
        _popupDialogs.Push(dialog);

        dialog.gameObject.SetActive(true);
        RectTransform rectTransform = dialog.gameObject.GetComponent<RectTransform>();

        // sound
        AudioManager.PlaySound(SoundClipType.ShowDialog);

        // test what is event system state
        GlobalManager.EventSystemEnable();

        StartCoroutine(UiHelper.PanelFadeIn(rectTransform, 0f, fadeTime));
    }

    /// <summary>
    /// A dialog that is not on top is ignored, and null closes whatever is on top. Example: with A
    /// under B, closing B leaves a stack count of 1 and one fade running. When that fade ends the
    /// closing count returns to 0, but A still keeps the canvas active.
    /// </summary>
    public void CloseDialog(PopupDialogBase dialog = null, PopupDialogResult dialogResult = PopupDialogResult.None, float fadeTime = 0.3f)
    {
        if (_popupDialogs.Count == 0) return;

        if (_popupDialogs.Peek() == dialog || dialog == null)
        {
            PopupDialogBase closeDialog = _popupDialogs.Pop();

            // sound
            AudioManager.PlaySound(SoundClipType.ShowDialog);

            _closingDialogsCount++;
            StartCoroutine(CloseDialogFadeOutCoroutine(closeDialog, dialogResult, fadeTime));
        }
    }

    private System.Collections.IEnumerator CloseDialogFadeOutCoroutine(PopupDialogBase dialog, PopupDialogResult dialogResult, float fadeTime)
    {
        yield return StartCoroutine(UiHelper.PanelFadeOut(dialog.GetComponent<RectTransform>(), 0f, fadeTime));

        dialog.InvokeActionAfterDone(dialogResult);
        Destroy(dialog.gameObject);
        _closingDialogsCount--;
        // The counts are checked after the fade, so a dialog shown or still fading out keeps the
        // canvas active.
        if (_popupDialogs.Count == 0 && _closingDialogsCount == 0) gameObject.SetActive(false);
    }
}
