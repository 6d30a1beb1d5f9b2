/*
 * Starts the progress-path scene by playing the menu music and activating social services. If a
 * rating request is pending, it tries that request after 0.7 s, but only if no dialog is open
 * then. Escape asks to confirm exiting the app and quits only on Yes.
 */
using Common;
using Services;
using Shared;
using UnityEngine;

namespace ProgressPathScene
{
    public class ProgressPathScene : MonoBehaviour
    {
        protected void Start()
        {
            SingletonMonoBehaviour<AudioManager>.instance.PlayMenuMusic();

            SocialManager.Activate();

            if (RateTheAppRequestDialog.showDialogRequested)
            {
                StartCoroutine(ShowRateAppDialogCoroutine());
            }
        }

        protected void Update()
        {
            // Requiring zero active dialogs stops Escape from stacking a confirm dialog over
            // another dialog, including a second confirm dialog.
            if (Input.GetKeyDown(KeyCode.Escape) &&
                GlobalManager.instance.generalInterfaceCanvas.activeDialogsCount == 0)
            {
                GlobalManager.instance.ShowDialog<ConfirmDialog>(delegate(ConfirmDialog d)
                {
                    d.InitDialog(GlobalManager.Localization.GetText("AppExitConfirmDialogTitle"), GlobalManager.Localization.GetText("AppExitConfirmDialogQuestion"));
                    d.actionAfterDone = delegate(PopupDialogResult result)
                    {
                        if (result == PopupDialogResult.Yes)
                        {
                            Shared.Utility.ApplicationKill();
                        }
                    };
                });
            }
        }

        System.Collections.IEnumerator ShowRateAppDialogCoroutine()
        {
            yield return new WaitForSeconds(0.7F);
            if (GlobalManager.instance.generalInterfaceCanvas.activeDialogsCount == 0)
            {
                RateTheAppRequestDialog.ShowRatingRequestTry();
            }
        }
    }
}
