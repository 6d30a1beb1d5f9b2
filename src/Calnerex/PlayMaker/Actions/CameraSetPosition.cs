/*
 * PlayMaker action that moves the level camera to a set position, either at once when the delay is
 * zero or less, or after the delay passes in real time since startup.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;
using Common;

namespace Calnerex.PlayMaker.Actions
{
	[ActionCategory("Calnerex Tutorial")]
	[Tooltip("Wait for defined time and then shift y position of camera.")]
	public class CameraSetPosition : FsmStateAction
	{

		[RequiredField]
		[Tooltip("Wait time in seconds")]
		public FsmFloat delay;
		[RequiredField]
		[Tooltip("Y position of camera")]
		public Vector2 cameraPosition;

		float _startTime;
		float _timer;

		public override void Reset()
		{
			delay = 1f;
		}

		public override void OnEnter()
		{

			// A delay of 0 or less applies the position and finishes inside OnEnter, so no start
			// time is recorded.
			if (this.delay.Value <= 0) {
				this.SetCameraPosition ();
				Finish();
			} else {
				_startTime = FsmTime.RealtimeSinceStartup;
				_timer = 0f;
			}


		}

		public override void OnUpdate()
		{
			// Real time is used, so a delay of 2 fires after two real seconds even when game time
			// is scaled.
			_timer = FsmTime.RealtimeSinceStartup - _startTime;
			if (_timer >= delay.Value)
			{
				this.SetCameraPosition ();
				Finish();
			}
		}

		private void SetCameraPosition(){
			LevelPlayScript levelPlayScript = SingletonMonoBehaviour<LevelPlayScript>.instance;
			levelPlayScript.TutorialSetCameraPosition (this.cameraPosition);
		}
	}

}
