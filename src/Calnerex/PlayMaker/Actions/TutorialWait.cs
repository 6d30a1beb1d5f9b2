/*
 * Tutorial action that waits a number of real-time seconds and then sends FINISHED. When
 * levelTimeSynchronize is set, it waits for both conditions at once. First the seconds must have
 * passed. Then the level time must wrap into a new blink-mine period of the chosen type.
 * _periodTimer stores the previous frame's phase so that the wrap can be detected.
 */
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;


namespace Calnerex.PlayMaker.Actions
{

    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Wait for defined time and then trigger FINISHED event.")]
    public class TutorialWait : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Wait time in seconds")]
        public FsmFloat time;
        [RequiredField]
        [Tooltip("Wait to whole sync time period")]
        public FsmBool levelTimeSynchronize;
        [Tooltip("Sync time period type")]
        public CellBlinkMineTimingType syncPeriod;
        private float _startTime;
        private float _timer;
        /// <summary>
        /// This is the level time modulo the period, as of the last update. OnEnter doesn't reset
        /// it, so the first comparison after entry uses the last value from an earlier run.
        /// </summary>
        private float _periodTimer;


        public TutorialWait()
        {
        }


        protected float timer
        {
            get
            {
                return _timer;
            }
        }


        public override void Reset()
        {
            time = 1f;
        }


        public override void OnEnter()
        {
            // A non-positive time finishes immediately, without waiting for any period sync.
            if (time.Value <= 0f)
            {
                Fsm.Event(FsmEvent.Finished);
                Finish();
            }
            else
            {
                _startTime = FsmTime.RealtimeSinceStartup;
                _timer = 0f;
            }
        }

        private float GetPeriodLength()
        {
            // A period is one active phase plus one inactive phase, with both values taken from
            // Constants and indexed by the enum's integer value.
            return Constants.blinkMineTimmingActiveValues[(int) syncPeriod]
                + Constants.blinkMineTimmingInactiveValues[(int) syncPeriod];
        }

        public override void OnUpdate()
        {
            _timer = FsmTime.RealtimeSinceStartup - _startTime;
            // If sync is off, the time check alone decides.
            bool periodFinished = true;

            if (levelTimeSynchronize.Value)
            {
                float cachedPeriodTimerValue = _periodTimer;
                _periodTimer = Mathf.Repeat(Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelTime, GetPeriodLength());
                // A wrap is detected when the phase drops below its previous value. For example,
                // with a period of 2, level times of 3.9 and then 4.05 give phases of 1.9 and
                // 0.05, and since 1.9 > 0.05 a new period has begun.
                periodFinished = cachedPeriodTimerValue > _periodTimer;
            }

            if (_timer >= time.Value)
            {
                // Both conditions must hold on the same frame, so after the wait time runs out the
                // action keeps waiting until the next period boundary.
                if (periodFinished)
                {
                    Fsm.Event(FsmEvent.Finished);
                    Finish();
                }
            }
        }
    }
}
