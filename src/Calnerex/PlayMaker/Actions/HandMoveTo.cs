/*
 * Tutorial action that tweens the tutorial hand to a target with iTween and ignores the time
 * scale. The target is an optional GameObject's position plus an optional vector offset. On enter
 * it registers the hand with MoveActionBase, which gives the tween a unique id. When the tween
 * completes, the events component sends FINISHED. On exit it removes that component and stops the
 * tween. Subclasses build on OnEnter and OnExit and reach the hand through goHand.
 */
using System.Collections;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{
    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Changes a tutorial hand's position over time to a supplied destination.")]
    public class HandMoveTo : MoveActionBase
    {
        [Tooltip("Move To a transform position.")]
        public FsmGameObject transformPosition;
        [Tooltip("Position the GameObject will animate to. If Transform Position is defined this is used as a local offset.")]
        public FsmVector3 vectorPosition;
        [Tooltip("The time in seconds the animation will wait before beginning.")]
        public FsmFloat delay;
        [Tooltip("The time in seconds the animation will take to complete.")]
        public FsmFloat time;
        /// <summary>
        /// This caches the hand found by TutorialHelper so that the scene search runs only while no
        /// hand has been cached.
        /// </summary>
        private TutorialHandScript _tutorialHand;


        public HandMoveTo()
        {
        }


        protected iTween.EaseType GetEaseType()
        {
            return iTween.EaseType.easeInOutCubic;
        }

        public override void Reset()
        {
            base.Reset();
            itweenType = "HandMoveTo";
            transformPosition = new FsmGameObject
                                    {
                                        UseVariable = true
                                    };
            vectorPosition = new FsmVector3
                                 {
                                     UseVariable = true
                                 };
            delay = new FsmFloat
                        {
                            UseVariable = false
                        };
            // The implicit float conversion gives a 1 second move by default. The delay defaults
            // to a non-variable FsmFloat.
            time = 1.0f;
        }

        /// <summary>
        /// This resolves the hand lazily on first access. It calls FindObjectOfType again only
        /// while the cached reference compares equal to null, which is also true for a destroyed
        /// hand.
        /// </summary>
        protected TutorialHandScript goHand
        {
            get
            {
                if (_tutorialHand == null)
                {
                    _tutorialHand = TutorialHelper.GetHandObject();
                }
                return _tutorialHand;
            }
        }

        public override void OnEnter()
        {
            // goHand must be read here before DoMoveAction runs, because DoMoveAction uses the
            // _tutorialHand field directly.
            OnEnterMoveAction(goHand.gameObject);
            DoMoveAction();
        }

        public override void OnExit()
        {
            OnExitMoveAction(goHand.gameObject);
        }

        private void DoMoveAction()
        {
            // When only vectorPosition is set, it is an absolute world position. When a transform
            // is also given, it becomes an offset added to that transform's world position. For
            // example, a target at (2, 0, 0) with an offset of (0, 1, 0) moves the hand to (2, 1,
            // 0).
            var position = (!vectorPosition.IsNone) ? vectorPosition.Value : Vector3.zero;
            // This also checks Value, so an unassigned or destroyed GameObject variable falls back
            // to the plain vector.
            if (!transformPosition.IsNone && transformPosition.Value)
            {
                position = transformPosition.Value.transform.position + position;
            }

            var itweenOptions = new Hashtable();

            itweenOptions.Add("position", position);
            // If time is None the move takes 1 second, and if delay is None there is no delay.
            itweenOptions.Add("time", (!time.IsNone) ? time.Value : 1);
            itweenOptions.Add("delay", (!delay.IsNone) ? delay.Value : 0f);
            itweenOptions.Add("easetype", GetEaseType());
            // iTween sends this message to the tweened hand. The MoveActionBaseEventsBehaviour
            // added in OnEnter receives it and matches itweenId.
            itweenOptions.Add("oncomplete", "iTweenMoveActionOnComplete");
            itweenOptions.Add("oncompleteparams", itweenId);
            itweenOptions.Add("onstart", "iTweenMoveActionOnStart");
            itweenOptions.Add("onstartparams", itweenId);
            itweenOptions.Add("ignoretimescale", true);
            itweenOptions.Add("name", string.Empty);

            // This overwrites the type set in Reset, so OnExitMoveAction stops tweens of type
            // "move" on the hand.
            itweenType = "move";
            iTween.MoveTo(_tutorialHand.gameObject, itweenOptions);
        }
    }
}
