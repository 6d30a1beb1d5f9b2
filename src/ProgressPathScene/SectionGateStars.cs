/*
 * Shows a section gate's star progress as "player stars / required", for example "45 / 60". Its
 * own object is active only while the gate is locked.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class SectionGateStars : MonoBehaviour
    {
        public SpriteRenderer starSymbol;
        public TextMesh starsCountText;

        public void UpdateSectionProperties(ProgressPathSection aProgressPathDataSection)
        {
            var playerStarsCount = PlayerProgressData.starsCount;
            starsCountText.text = string.Format("{0} / {1}", playerStarsCount, aProgressPathDataSection.starsRequired);
        }

        public void SetLockStatus(bool locked)
        {
            gameObject.SetActive(locked);
        }
    }
}
