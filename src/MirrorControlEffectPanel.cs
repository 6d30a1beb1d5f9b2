/*
 * Singleton overlay that starts hidden and fully transparent, fades in over 0.2 seconds on Show
 * and fades out on Hide.
 */
using Common;
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class MirrorControlEffectPanel : SingletonMonoBehaviour<MirrorControlEffectPanel>
{
    private CanvasGroup _canvasGroup;
    private RectTransform _rectTransform;

    protected void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _canvasGroup.alpha = 0f;
        StartCoroutine(UiHelper.PanelFadeIn(_rectTransform, delay: 0f, fadeTime: 0.2f));
    }

    /// <summary>
    /// Starting a coroutine on an inactive object fails in Unity, so Hide does nothing while the
    /// panel is inactive.
    /// </summary>
    public void Hide()
    {
        if (gameObject.activeInHierarchy)
            StartCoroutine(UiHelper.PanelFadeOut(_rectTransform, delay: 0f, fadeTime: 0.2f));
    }
}
