/*
 * Settings popup. Showing it shrinks the background by the restore button's height and hides that
 * button. CmdRestoreTransactions starts a store transaction restore, closes the dialog and opens a
 * localized message box.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsDialog : PopupDialogBase
{
    public Button restoreTransactionButton;
    public RectTransform backgroundPanel;

    const int cRestoreTransactionButtonPartHeight = 120;

    public void CmdOk()
    {
        CmdClose();
    }

    public override void ShowDialog()
    {
        base.ShowDialog();

        backgroundPanel.sizeDelta -= new Vector2(0, cRestoreTransactionButtonPartHeight);
        restoreTransactionButton.gameObject.SetActive(false);
    }

    public void CmdRestoreTransactions()
    {
        SoomlaStore.RestoreTransactions();
        CmdClose();
        // The message box appears right after the restore call returns and announces only that the
        // process was initiated.
        GlobalManager.instance.ShowDialog<MessageBoxDialog>(d =>
        {
            d.InitDialog(null,
                GlobalManager.Localization.GetText("RestoreTransactionsProcessInitiatedMessage"));
        });
    }
}
