/*
 * Tutorial action that moves the hand like HandMoveTo and also shows the touch point while the
 * state is active. It reports one move gesture to the level, either once 70% of the move time has
 * passed or on exit, whichever comes first. OnEnter records the start position and the unscaled
 * start time, and the _gestureMoveDone latch makes sure the gesture is sent only once per entry.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{
    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Hand gesture.")]
    public class HandMoveGestureTo : HandMoveTo
    {
        /// <summary>
        /// This is the fraction of time.Value after which the gesture fires. For example, with time
        /// = 2 s the gesture is sent once more than 1.4 s of unscaled time has passed since
        /// OnEnter.
        /// </summary>
        private const float cDoMoveOnPartTimeCoeficient = 0.7f;
        private Vector2 _startPosition;
        private float _startTime;
        /// <summary>
        /// This latch is shared by OnUpdate and OnExit so that DoMoveGesture reports at most once
        /// per entry.
        /// </summary>
        private bool _gestureMoveDone;


        public HandMoveGestureTo()
        {
        }


        public override void Reset()
        {
            base.Reset();
            itweenType = "HandMoveGestureTo";
            _startPosition = Vector2.zero;
            _startTime = 0f;
            _gestureMoveDone = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _startPosition = goHand.transform.position;
            // Unscaled time is used, like the tween's ignoretimescale option, so a paused or
            // slowed timeScale does not delay the gesture.
            _startTime = Time.unscaledTime;
            _gestureMoveDone = false;
            goHand.SetTouchPointVisible(true);
        }

        public override void OnExit()
        {
            goHand.SetTouchPointVisible(false);
            // If the 70% point was never reached (for example, when time is None), the gesture is
            // sent here with the hand's position at exit. This happens before base.OnExit stops
            // the tween.
            DoMoveGesture();
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // When time is None there is no threshold, so only OnExit can trigger the gesture.
            if ((!_gestureMoveDone) && !time.IsNone)
            {
                if (Time.unscaledTime - _startTime > time.Value * cDoMoveOnPartTimeCoeficient)
                {
                    DoMoveGesture();
                }
            }
        }

        private void DoMoveGesture()
        {
            if (_gestureMoveDone)
            {
                return;
            }
            _gestureMoveDone = true;

            // The gesture is the hand's displacement from where it started. For example, a start
            // of (1, 2) and a current position of (4, 6) give (3, 4).
            Vector2 endPointMove = (Vector2)goHand.transform.position - _startPosition;
            Common.SingletonMonoBehaviour<LevelPlayScript>.instance.DoTouchGestureMove(endPointMove);
        }
    }
}
