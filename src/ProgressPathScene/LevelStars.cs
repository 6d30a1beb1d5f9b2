/*
 * Shows up to three stars and a crown for a level. A count of -1 hides the stars, 0 to 3 fills
 * that many starting from the first, and a full three tints all of them with the high colour.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelStars : MonoBehaviour
    {
        public SpriteRenderer star1;
        public SpriteRenderer star2;
        public SpriteRenderer star3;
        public SpriteRenderer crown;
        public Sprite starSpriteEmpty;
        public Sprite starSpriteFilled;

        static readonly Color rColorHigh = new Color32(170, 255, 255, 255);
        static readonly Color rColorNormal = Color.white;

        internal void SetStarsCount(int starsCount, bool crownShow)
        {
            star1.gameObject.SetActive(starsCount >= 0);
            star2.gameObject.SetActive(starsCount >= 0);
            star3.gameObject.SetActive(starsCount >= 0);

            star1.sprite = starsCount < 1 ? starSpriteEmpty : starSpriteFilled;
            star2.sprite = starsCount < 2 ? starSpriteEmpty : starSpriteFilled;
            star3.sprite = starsCount < 3 ? starSpriteEmpty : starSpriteFilled;
            // Counts above 3 behave as 3. For a count of 2, stars one and two are filled and the
            // third is empty, all in white.
            Color aColor = starsCount < 3 ? rColorNormal : rColorHigh;
            star1.color = aColor;
            star2.color = aColor;
            star3.color = aColor;

            crown.gameObject.SetActive(crownShow);
        }
    }
}
