/*
 * Shows or hides a section gate's lock graphics. SetLockStatus activates the direct children that
 * carry a SpriteRenderer when locked and deactivates them when unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ProgressPathScene
{
    public class SectionGateLock : MonoBehaviour
    {
        private List<SpriteRenderer> _spriteRenderers;

        /// <summary>
        /// Collected once and cached. Children added later are not picked up, and grandchildren are
        /// never included.
        /// </summary>
        private IEnumerable<SpriteRenderer> EnumerateSpriteRenderers()
        {
            if (_spriteRenderers != null) return _spriteRenderers;
            _spriteRenderers = new List<SpriteRenderer>();
            for (int n = 0; n < transform.childCount; n++)
            {
                var child = transform.GetChild(n);
                var renderer = child.GetComponent<SpriteRenderer>();
                if (renderer != null)
                {
                    _spriteRenderers.Add(renderer);
                }
            }
            return _spriteRenderers;
        }
        public void SetLockStatus(bool locked)
        {
            foreach (var renderer in EnumerateSpriteRenderers())
            {
                renderer.gameObject.SetActive(locked);
            }
        }
    }
}
