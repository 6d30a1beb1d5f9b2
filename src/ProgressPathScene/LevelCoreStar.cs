/*
 * Animates and styles a level's core star. On wake it starts the idle animation at a random point
 * and gives the star a random rotation. SetCoreStarProps scales it by size type and tints
 * whichever of its four sprites are assigned.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelCoreStar : MonoBehaviour
    {
        public SpriteRenderer starFace;
        public SpriteRenderer starCore;
        public SpriteRenderer starCore2;
        public SpriteRenderer starCore3;

        private Animator _animator;

        protected void Awake()
        {
            // main animation
            _animator = GetComponent<Animator>();
            // A random normalized start time on layer 0 keeps neighbouring stars from animating in
            // step.
            _animator.Play(Constants.strHashIdle, 0, Random.Range(0.0f, 1.0f));
            // stars rotation
            transform.localRotation = UnityEngine.Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 360.0f));
        }

        public void SetCoreStarProps(int coreStarSizeType, Color coreStarChromeColor)
        {
            // The size type is 1-based: type 1 reads levelCoreStarSizes[0], so values below 1 fall
            // outside the table.
            transform.localScale = new Vector3(Constants.levelCoreStarSizes[coreStarSizeType - 1], Constants.levelCoreStarSizes[coreStarSizeType - 1], Constants.levelCoreStarSizes[coreStarSizeType - 1]);
            if (starFace != null) { starFace.color = coreStarChromeColor; }
            if (starCore != null) { starCore.color = coreStarChromeColor; }
            if (starCore2 != null) { starCore2.color = coreStarChromeColor; }
            if (starCore3 != null) { starCore3.color = coreStarChromeColor; }
        }
    }
}
