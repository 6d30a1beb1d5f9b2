/*
 * SectionInfo calls this with section data, and its method body is empty.
 */
using UnityEngine;

namespace ProgressPathScene
{
    public class SectionInfoStars : MonoBehaviour
    {
        public void UpdateSectionProperties(ProgressPathSection aProgressPathDataSection)
        {
        }
    }
}
