/*
 * Tutorial action that moves the hand exactly as HandMoveTo does, then, when the state exits,
 * sends a tap to the level at the point where the hand stopped.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{
    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Hand move and tap gesture.")]
    public class HandMoveAndTap : HandMoveTo
    {
        public HandMoveAndTap()
        {
        }


        public override void Reset()
        {
            base.Reset();
            itweenType = "HandMoveAndTap";
        }

        public override void OnExit()
        {
            base.OnExit();
            // This is read after base.OnExit has stopped the tween, so it is the hand's final
            // position. Converting the Vector3 to a Vector2 drops z.
            Vector2 tapPoint = goHand.transform.position;
            Common.SingletonMonoBehaviour<LevelPlayScript>.instance.DoTouchGestureTap
                (tapPoint, default(Vector2), null);
        }
    }
}
