/*
 * PlayMaker tutorial action that, when its state exits, runs the inherited exit logic and then
 * hides the billboard on the tutorial canvas.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;

namespace Calnerex.PlayMaker.Actions
{
	[ActionCategory("Calnerex Tutorial")]
	[Tooltip("Hide billboard over screen.")]
	public class BillboardScreenHide : TutorialWait
	{

		public override void OnExit ()
		{
			base.OnExit ();
			TutorialCanvas tutorialCanvas = TutorialHelper.GetTutorialCanvasScript ();
			tutorialCanvas.HideBillboard ();
		}

	}

}
