using System.Collections;
using UnityEngine;

namespace Shared
{
    /// <summary>
    /// Coroutines that move a transform over time.
    /// </summary>
    public static class AutoMotion
    {
        /// <summary>
        /// Turns the local rotation to the target over the duration (scaled time) and ends exactly
        /// on it.
        /// </summary>
        public static IEnumerator RotateTo(Transform target, Quaternion rotation, float duration, EaseType easeType)
        {
            var start = target.localRotation;
            for (var time = 0f; time < duration; time += Time.deltaTime)
            {
                target.localRotation = Quaternion.Slerp(start, rotation, Ease(time / duration, easeType));
                yield return null;
            }
            target.localRotation = rotation;
        }

        private static float Ease(float t, EaseType easeType)
        {
            switch (easeType)
            {
                case EaseType.QuadInOut:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t;
            }
        }
    }
}
