/*
 * Shows an Android toast by handing the current Unity activity to a Java plugin and asking it, on
 * the UI thread, to display a fixed message.
 */
using UnityEngine;

public static class UnityToastExample
{
    public static void ShowToast()
    {
        AndroidJavaObject currentActivity;
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        using (var toastExample = new AndroidJavaClass("elralor.csgameplugin.ToastExample"))
        {
            var toastPlugin = toastExample.CallStatic<AndroidJavaObject>("instance");
            toastPlugin.Call("setContext", currentActivity);

            // The call goes through runOnUiThread because toasts must be shown on Android's UI
            // thread. The lambda keeps toastPlugin, which outlives the disposed class handle.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                toastPlugin.Call("showMessage", "This is a Toast message from Calnerex");
            }));
        }
    }
}
