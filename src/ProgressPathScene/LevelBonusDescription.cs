/*
 * Writes the bonus name in upper case above a white "Bonus" line in a rich-text TextMesh. A null
 * name leaves only the second line.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class LevelBonusDescription : MonoBehaviour
    {
        public TextMesh textDescription;

        public void SetDescription(string bonusName)
        {
            textDescription.richText = true;
            textDescription.text = string.Format("{0}\r\n<color=white>Bonus</color>", (bonusName ?? string.Empty).ToUpper());
        }
    }
}
