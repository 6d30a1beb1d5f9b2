/*
 * Writes a section heading into a TextMesh. The first line is the upper-cased name, or empty when
 * the name is null. The second line, in white, is the localized levels label with the range, for
 * example "<label> 11 - 20".
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class SectionInfoName : MonoBehaviour
    {
        public GameObject sectionNameText;


        public void UpdateSectionProperties(ProgressPathSection aProgressPathDataSection)
        {
            if (sectionNameText != null)
            {
                var textPartLevels = GlobalManager.Localization.GetText("TextPartLevels");
                var upperNameText = (aProgressPathDataSection.name ?? string.Empty).ToUpper();
                var levelsText = string.Format(textPartLevels + " {0} - {1}", aProgressPathDataSection.fromLevelNumber, aProgressPathDataSection.toLevelNumber);
                var textToSet = string.Format("{0}\r\n<color=white>{1}</color>", upperNameText, levelsText);
                var textMesh = sectionNameText.GetComponent<TextMesh>();
                textMesh.text = textToSet;
            }
        }
    }
}
