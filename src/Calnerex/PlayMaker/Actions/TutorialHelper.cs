/*
 * Scene lookups for the single tutorial hand and the tutorial canvas. Each call searches all
 * loaded objects with FindObjectOfType and returns the first active match, or null if there is
 * none.
 */
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{

    public static class TutorialHelper
    {
        public static TutorialHandScript GetHandObject()
        {
            // This scene-wide search is repeated on every call. HandMoveTo caches the result,
            // while the other actions call it on each entry.
            return Object.FindObjectOfType<TutorialHandScript>();
        }
        
        public static TutorialCanvas GetTutorialCanvasScript()
        {
            return Object.FindObjectOfType<TutorialCanvas>();
        }
    }
}
