using System.Collections;
using UnityEngine;

namespace Shared
{
    public static class UiHelper
    {
        /// <summary>
        /// Width of the main camera's view in world units.
        /// </summary>
        public static float screenWidth
        {
            get
            {
                var cam = Camera.main;
                return cam == null ? 0f : 2f * cam.orthographicSize * cam.aspect;
            }
        }

        /// <summary>
        /// Shows the panel and fades its CanvasGroup in. Runs on unscaled time, as the game time
        /// may be stopped.
        /// </summary>
        public static IEnumerator PanelFadeIn(RectTransform panel, float delay, float fadeTime)
        {
            var group = GetCanvasGroup(panel);
            group.alpha = 0f;
            yield return WaitUnscaled(delay);
            panel.gameObject.SetActive(true);
            for (var t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
            {
                group.alpha = t / fadeTime;
                yield return null;
            }
            group.alpha = 1f;
        }

        /// <summary>
        /// Fades the panel's CanvasGroup out and then hides the panel.
        /// </summary>
        public static IEnumerator PanelFadeOut(RectTransform panel, float delay, float fadeTime)
        {
            var group = GetCanvasGroup(panel);
            yield return WaitUnscaled(delay);
            for (var t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
            {
                group.alpha = 1f - t / fadeTime;
                yield return null;
            }
            group.alpha = 0f;
            panel.gameObject.SetActive(false);
        }

        private static IEnumerator WaitUnscaled(float delay)
        {
            for (var t = 0f; t < delay; t += Time.unscaledDeltaTime)
            {
                yield return null;
            }
        }

        private static CanvasGroup GetCanvasGroup(RectTransform panel)
        {
            var group = panel.GetComponent<CanvasGroup>();
            return group != null ? group : panel.gameObject.AddComponent<CanvasGroup>();
        }
    }
}
