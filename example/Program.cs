/*
 * Builds the Intro scene in code, loads it and runs the host for a fixed number of frames. It then
 * prints the active scene, each active RectTransform that has no Text, and each active Text, so
 * the output shows what the intro left on screen.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part of the start: the Intro scene that Unity loads first, a few seconds of frames, then what the
// screen shows.
public static class Program
{
    public static void Main()
    {
        Host.RegisterScene("Intro", () =>
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("GlobalInit").AddComponent<GlobalInit>();

            var canvas = new GameObject("IntroCanvas", typeof(RectTransform));
            // The canvas stays inactive while it is built, so IntroScript's Awake and OnEnable
            // wait until the canvas is activated below, after expiredPanel and versionText have
            // been assigned.
            canvas.SetActive(false);
            var expired = (RectTransform)new GameObject("ExpiredPanel", typeof(RectTransform)).transform;
            expired.SetParent(canvas.transform, false);
            var expiredText = new GameObject("ExpiredText", typeof(RectTransform)).AddComponent<Text>();
            expiredText.text = "This tester version has expired.";
            expiredText.transform.SetParent(expired, false);
            var version = new GameObject("VersionText", typeof(RectTransform)).AddComponent<Text>();
            version.transform.SetParent(canvas.transform, false);
            var intro = canvas.AddComponent<IntroScript>();
            intro.expiredPanel = expired;
            intro.versionText = version;
            canvas.SetActive(true);
        });
        SceneManager.LoadScene("Intro");
        Host.Run(180);

        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        // FindObjectsOfType returns only active objects, so a panel that the intro hides is not
        // printed; Text objects are left out here because the next loop lists them.
        foreach (var panel in Object.FindObjectsOfType<RectTransform>().Where(t => t.GetComponent<Text>() == null))
        {
            Console.WriteLine("Panel: " + panel.name);
        }
        foreach (var text in Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("Text: " + text.text);
        }
    }
}
