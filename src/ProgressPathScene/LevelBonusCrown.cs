/*
 * Toggles the crown sprite that LevelItem shows when the player's bonus on that level succeeded.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelBonusCrown : MonoBehaviour
    {
        public SpriteRenderer crown;

        internal void SetCrown(bool crownShow)
        {
            crown.gameObject.SetActive(crownShow);
        }
    }
}
