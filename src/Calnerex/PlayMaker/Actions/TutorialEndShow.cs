/*
 * Tutorial action that shows the end screen with a title and a message and then waits for the
 * player. It passes both texts through GetTextIfPrefixed before handing them to the tutorial
 * canvas. The first key or left-mouse press tells the canvas to continue and finishes the action.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{
    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Show tutorial end screen.")]
    public class TutorialEndShow : FsmStateAction
    {
        /// <summary>
        /// Both texts are given as they are to GetTextIfPrefixed in OnEnter.
        /// </summary>
        [ActionSection("Texts")]
        public string title;
        public string message;
        private bool _endTriggered;


        public TutorialEndShow()
        {
        }

        /// <summary>
        /// Any key or a left mouse press continues once. _endTriggered latches, so CmdContinue is
        /// called a single time per entry.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (!_endTriggered)
            {
                _endTriggered = Input.anyKeyDown || Input.GetMouseButtonDown(0);
                if (_endTriggered)
                {
                    DoCmdContinue();
                    Finish();
                }
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The latch is cleared on every entry so that the end screen can be dismissed again
            // when the state is re-entered.
            _endTriggered = false;

            TutorialCanvas scriptTutCanvas = TutorialHelper.GetTutorialCanvasScript();
            scriptTutCanvas.ShowEnd(
                GlobalManager.Localization.GetTextIfPrefixed(title),
                GlobalManager.Localization.GetTextIfPrefixed(message));
        }

        private void DoCmdContinue()
        {
            TutorialCanvas scriptTutCanvas = TutorialHelper.GetTutorialCanvasScript();
            // The canvas is looked up again here rather than reused from OnEnter.
            scriptTutCanvas.CmdContinue();
        }
    }
}
