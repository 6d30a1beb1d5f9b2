/*
 * Runs on the intro screen. It sends a ping request, then checks for a tester build past its
 * expiry. If expired, it shows the expired panel and never loads a scene; otherwise it starts
 * loading ProgressPath asynchronously. Tester builds also get a days-left label.
 */
using Services;
using Shared;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroScript : MonoBehaviour
{
    public RectTransform expiredPanel;
    public Text versionText;

    private bool _isExpired;

    protected void Start()
    {
        GameServicesManager.PingGetRequest();

        _isExpired = Constants.isTesterBuild && DateTime.Now > Constants.testerVersionExpireDate;
        expiredPanel.gameObject.SetActive(_isExpired);
        if (!_isExpired)
        {
            SceneManager.LoadSceneAsync("ProgressPath");
        }
        versionText.gameObject.SetActive(Constants.isTesterBuild);
        if (Constants.isTesterBuild)
        {
            // Counts whole calendar days with the times dropped, so an expiry three days after
            // today shows "3 days left". On the expiry day the label reads "0 days left" until the
            // exact expiry time passes.
            int daysLeft = (Constants.testerVersionExpireDate.Date - DateTime.Now.Date).Days;
            string strDaysLeft;
            if (_isExpired) { strDaysLeft = "Expired"; } else { strDaysLeft = string.Format("{0} days left", daysLeft); }
            versionText.text = "Tester build - " + strDaysLeft;
        }
    }

    public void CommandTapToPlay()
    {
        // Quits only when expired; otherwise nothing is needed here because Start has already
        // begun loading the next scene.
        if (_isExpired)
        {
            Utility.ApplicationKill();
            return;
        }
    }
}
