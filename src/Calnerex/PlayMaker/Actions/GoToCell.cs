/*
 * PlayMaker action that, on entering its state, passes the chosen cell to the level play singleton
 * as the tutorial's active cell and never calls Finish itself.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Common;

namespace Calnerex.PlayMaker.Actions
{
	[ActionCategory("Calnerex Tutorial")]
	[Tooltip("Set activePoint to cell.")]
	public class GoToCell : FsmStateAction
	{

		public CellObject cell;

		public override void OnEnter ()
		{
			base.OnEnter ();
			LevelPlayScript levelPlayScript = SingletonMonoBehaviour<LevelPlayScript>.instance;

			levelPlayScript.TutorialSetActiveCell (cell);
		}


	}

}
