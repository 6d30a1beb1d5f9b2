/*
 * PlayMaker tutorial action that shows a localized billboard on enter, waits for any key or left
 * click, finishes once the inherited timer also exceeds 1.1, and hides the billboard on exit when
 * hideOnExit is set.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Common;

namespace Calnerex.PlayMaker.Actions
{
	[Tooltip ("Show billboard over screen with text and image or Cell for context.")]
	[ActionCategory ("Calnerex Tutorial")]
	public class BillboardScreenShow : TutorialWait
	{

		[ActionSection ("Texts")] public string title;

		public string message;
		[ActionSection ("Context")] public GameObject contextCell;

		public Sprite contextImage;
		private bool _endTriggered = false;
		public FsmBool hideOnExit = true;
		public FsmBool showImmediately = false;

		public override void OnUpdate ()
		{
			base.OnUpdate ();
			if (!_endTriggered) {
				// Latches true on the first press; later frames without input cannot clear it.
				_endTriggered = Input.anyKeyDown || Input.GetMouseButtonDown (0);
			}
			// A press at timer 0.4 is kept, so the state finishes on the first frame after the
			// timer passes 1.1.
			if (_endTriggered && timer > 1.1f) {
				Fsm.Event (FsmEvent.Finished);
				Finish ();
			}
		}

		public override void OnEnter ()
		{
			base.OnEnter ();
			// Cleared on every entry so a press from an earlier run cannot finish this one at
			// once.
			_endTriggered = false;


			TutorialCanvas tutorialCanvas = TutorialHelper.GetTutorialCanvasScript ();
			tutorialCanvas.ShowBillboard (GlobalManager.Localization.GetTextIfPrefixed (title), GlobalManager.Localization.GetTextIfPrefixed (message), contextCell, contextImage, showImmediately.Value, false);
		}

		public override void OnExit ()
		{
			base.OnExit ();

			if (hideOnExit.Value) {
				TutorialCanvas tutorialCanvas = TutorialHelper.GetTutorialCanvasScript ();
				if (tutorialCanvas != null) {
					tutorialCanvas.HideBillboard ();
				}
			}
		}

	}

}
