using Facebook.Unity;
using Services;
using UnityEngine;

/// <summary>
/// Invites Facebook friends to the game. The invite button signs the player in to Facebook first
/// when needed; a sent request reaches the facebook_invite achievement and closes the dialog. A
/// cancelled sign-in or request leaves the dialog open.
/// </summary>
public class FacebookInviteDialog : PopupDialogBase
{
    public void CmdInvite()
    {
        FacebookHelper.Init(initialized =>
        {
            if (initialized)
            {
                FacebookHelper.Login(false, SendInvite);
            }
        });
    }

    private void SendInvite()
    {
        FB.AppRequest(GlobalManager.Localization.GetText("FacebookInviteMessage"),
            title: GlobalManager.Localization.GetText("FacebookInviteTitle"),
            callback: OnAppRequestDone);
    }

    private void OnAppRequestDone(IAppRequestResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("FB: Invite Error. Message: " + result.Error);
            return;
        }

        if (result.Cancelled)
        {
            Debug.Log("FB: Invite Cancelled. RawResult: " + result.RawResult);
            return;
        }

        PlayerAchievementsManager.SetReached(AchievementDefinition.cAchievementFacebookInvite);

        // The answer can come after the player has closed the dialog.
        if (this != null)
        {
            CloseDialog(PopupDialogResult.Ok);
        }
    }
}
