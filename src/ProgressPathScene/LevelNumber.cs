/*
 * Shows a level's label on a TextMesh: the level number for plain levels and the bonus name for
 * bonus levels.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelNumber : MonoBehaviour
    {
        public GameObject levelNumberText;

        private TextMesh _levelNumberTextMesh;

        /// <summary>
        /// Fetches the TextMesh from levelNumberText once and reuses it on later calls.
        /// </summary>
        private TextMesh levelNumberTextMesh { get { return _levelNumberTextMesh ?? (_levelNumberTextMesh = levelNumberText.GetComponent<TextMesh>()); } }

        public void SetLevelNumber(int levelNumber, string bonusName)
        {
            TextMesh aLevelNumberTextMesh = levelNumberTextMesh;
            // Does nothing when the text object carries no TextMesh.
            if (aLevelNumberTextMesh != null)
            {
                if (string.IsNullOrEmpty(bonusName))
                {
                    aLevelNumberTextMesh.text = levelNumber.ToString();
                }
                else
                {
                    aLevelNumberTextMesh.text = bonusName;
                }
            }
        }
    }
}
