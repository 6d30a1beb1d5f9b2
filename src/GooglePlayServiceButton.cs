/*
 * Opens the leaderboard on click, signing the player in first when needed; a failed sign-in shows
 * nothing and sends no analytics event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GooglePlayServiceButton : MonoBehaviour
{
    public GooglePlayServiceButton()
    {
    }

    protected void Awake()
    {
    }

    public void DoAction()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);

        if (Services.SocialManager.IsAuthenticated())
        {
            ShowLeaderBoard();
        }
        else
        {
            Services.SocialManager.Authenticate(AfterActivated);
        }
    }

    private void AfterActivated(bool success)
    {
        if (success) ShowLeaderBoard();
    }

    /// <summary>
    /// Every leaderboard opening here also sends one analytics design event.
    /// </summary>
    private void ShowLeaderBoard()
    {
        Services.SocialManager.ShowLeaderBoard();

        GlobalManager.AnalyticsDesignEvent("GooglePlayServices", "ShowLeaderBoard", string.Empty, 0L);
    }
}
