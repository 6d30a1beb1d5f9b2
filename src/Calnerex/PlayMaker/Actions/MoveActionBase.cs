/*
 * Shared plumbing for actions that move an object with iTween. On enter, a
 * MoveActionBaseEventsBehaviour is attached to the moved object and given a fresh id from a static
 * counter. The same id is passed to iTween as the oncomplete parameter, so only the tween started
 * by this entry can finish the action. On exit the component is destroyed and tweens of the
 * current itweenType on the object are stopped.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{

    public abstract class MoveActionBase : FsmStateAction
    {
        /// <summary>
        /// This is the component attached to the moved object for the current entry.
        /// OnExitMoveAction destroys it.
        /// </summary>
        internal MoveActionBaseEventsBehaviour actionEvents;
        protected string itweenType = string.Empty;
        /// <summary>
        /// This is -1 until the first OnEnterMoveAction, and after that it holds the id of the
        /// latest tween started by this action.
        /// </summary>
        protected int itweenId = -1;


        protected MoveActionBase()
        {
        }
        
        public override void Reset()
        {
            itweenType = string.Empty;
        }

        protected void OnEnterMoveAction(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            actionEvents = gameObject.AddComponent<MoveActionBaseEventsBehaviour>();
            actionEvents.fsmAction = this;

            // The counter is static and shared by all actions, so each entry gets a new id (1, 2,
            // 3, ...). A completion callback from an earlier tween carries an old id and is then
            // ignored.
            MoveActionBaseEventsBehaviour.itweenIdCount ++;
            itweenId = MoveActionBaseEventsBehaviour.itweenIdCount;
            actionEvents.itweenId = MoveActionBaseEventsBehaviour.itweenIdCount;
        }

        protected void OnExitMoveAction(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            // Unity's bool conversion is false for a component that was never added or has already
            // been destroyed.
            if (actionEvents)
            {
                UnityEngine.Object.Destroy(actionEvents);
            }

            iTween.Stop(gameObject, itweenType);
        }
    }

    /// <summary>
    /// This component lives on the tweened object, where it receives iTween's oncomplete message
    /// and forwards it to the owning FSM action.
    /// </summary>
    public class MoveActionBaseEventsBehaviour : MonoBehaviour
    {
        public static int itweenIdCount = 0;
        public int itweenId = 0;
        public MoveActionBase fsmAction;


        protected void iTweenMoveActionOnComplete(int aniTweenId)
        {
            // The message reaches every component on the object, so the id check discards
            // completions belonging to other tweens or earlier entries.
            if (itweenId != aniTweenId)
            {
                return;
            }

            // The FINISHED event is sent first, then the action is marked finished.
            fsmAction.Fsm.Event(FsmEvent.Finished);
            fsmAction.Finish();
        }
    }
}
