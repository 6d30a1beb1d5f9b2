/*
 * Tutorial action that exposes only a title string for the editor and overrides none of the
 * FsmStateAction callbacks.
 */
using HutongGames.PlayMaker;


namespace Calnerex.PlayMaker.Actions
{

    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Set tutorial title text.")]
    public class TutorialTitleSet : FsmStateAction
    {
        public string title;

        public TutorialTitleSet()
        {
        }
    }
}
