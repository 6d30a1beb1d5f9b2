using UnityEngine;

/// <summary>
/// Asks the player once to rate the app. AfterPlayActionsManager requests it after a level and the
/// map scene shows it on its next start.
/// </summary>
public class RateTheAppRequestDialog : PopupDialogBase
{
    private const string cRateDialogShownPrefsKey = "RateTheApp.DialogShown";

    public static bool showDialogRequested;

    public static bool RateDialogAlreadyShown()
    {
        return PlayerPrefs.GetInt(cRateDialogShownPrefsKey, 0) == 1;
    }

    /// <summary>
    /// Shows the dialog unless it was shown before; the request is used up either way.
    /// </summary>
    public static void ShowRatingRequestTry()
    {
        showDialogRequested = false;
        if (RateDialogAlreadyShown())
        {
            return;
        }

        PlayerPrefs.SetInt(cRateDialogShownPrefsKey, 1);
        PlayerPrefs.Save();
        GlobalManager.instance.ShowDialog<RateTheAppRequestDialog>();
    }

    public void CmdRate()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        CloseDialog(PopupDialogResult.Yes);
    }

    public void CmdNo()
    {
        CloseDialog(PopupDialogResult.No);
    }
}
