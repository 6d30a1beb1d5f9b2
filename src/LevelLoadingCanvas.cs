/*
 * Drives a loading overlay that stays alive when scenes change. SetCamera binds it to the UI
 * camera and shows it. StartShow picks one of three layouts: plain, plain without a progress bar,
 * or one random tip screen. SetProgress sizes the bar, and EndLoading hides the overlay and resets
 * the bar to empty.
 */
using UnityEngine;

public class LevelLoadingCanvas : MonoBehaviour
{
    [Header("Versions")]
    public RectTransform screenVersion;
    public RectTransform plainVersion;
    [Header("Screens")]
    public RectTransform screenBoosterCall;
    public RectTransform screenTimeAnomaly;
    public RectTransform screenShield;
    public RectTransform screenMirrorProof;
    [Header("Progress")]
    public RectTransform progressBarFrame;
    public RectTransform progressBarLine;

    private RectTransform[] _screens;

    protected void Awake()
    {
        // The order of this array decides which tip screen each random index shows.
        _screens = new RectTransform[] { screenBoosterCall, screenTimeAnomaly, screenShield, screenMirrorProof };

        DontDestroyOnLoad(gameObject);
        // Starts with an empty bar so the first show never displays a stale width.
        SetProgress(0);
    }

    public void EndLoading()
    {
        gameObject.SetActive(false);
        SetProgress(0);
    }

    public void StartShow(LevelLoadingShowType loadingShowType)
    {
        // All tip screens are hidden first, so at most one stays visible after the switch.
        foreach (var s in _screens)
        {
            s.gameObject.SetActive(false);
        }

        switch (loadingShowType)
        {
            case LevelLoadingShowType.InitPlain:
                progressBarFrame.gameObject.SetActive(true);
                plainVersion.gameObject.SetActive(true);
                screenVersion.gameObject.SetActive(false);
                break;

            case LevelLoadingShowType.InitRandomLoadingTip:
                progressBarFrame.gameObject.SetActive(true);
                plainVersion.gameObject.SetActive(false);
                screenVersion.gameObject.SetActive(true);
                // Integer Random.Range excludes the upper bound, so the index runs from 0 to 3
                // over the four tip screens.
                int index = UnityEngine.Random.Range(0, _screens.Length);
                _screens[index].gameObject.SetActive(true);
                break;

            case LevelLoadingShowType.InitPlainNoProgress:
                progressBarFrame.gameObject.SetActive(false);
                plainVersion.gameObject.SetActive(true);
                screenVersion.gameObject.SetActive(false);
                break;
        }
    }

    public void SetCamera()
    {
        var canvas = GetComponent<Canvas>();
        canvas.worldCamera = GlobalManager.GetUiCamera();
        gameObject.SetActive(true);
    }

    public void SetProgress(float progress)
    {
        float progressClamped = Mathf.Clamp01(progress);
        // The bar width is the frame width times the progress clamped to 0..1. For a 400-wide
        // frame, 0.25 gives 100 and 1.5 gives 400.
        progressBarLine.sizeDelta = new Vector2(progressBarFrame.sizeDelta.x * progressClamped, progressBarLine.sizeDelta.y);
    }
}
