/*
 * Holds the symbol sprite renderer of a bonus level and receives that level's bonus type.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelBonusSymbol : MonoBehaviour
    {
        public SpriteRenderer symbolSprite;

        public void SetBonusType(LevelBonusType levelBonusType)
        {
        }
    }
}
