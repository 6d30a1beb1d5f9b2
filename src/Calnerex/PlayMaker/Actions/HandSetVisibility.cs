/*
 * Tutorial action that shows or hides the tutorial hand on entering the state, by setting the hand
 * Animator's visible flag. It does nothing on exit.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{
    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Changes a tutorial hand's position over time to a supplied destination.")]
    public class HandSetVisibility : FsmStateAction
    {
        [Tooltip("Hand visibility desired state.")]
        public bool visible = true;


        public HandSetVisibility()
        {
        }


        public override void Reset()
        {
            base.Reset();
            visible = true;
        }

        public override void OnEnter()
        {
            // The hand is searched for again on every entry, with no caching here.
            TutorialHandScript goHand = TutorialHelper.GetHandObject();
            goHand.SetHandVisible(visible);
        }

        public override void OnExit()
        {
        }
    }
}
