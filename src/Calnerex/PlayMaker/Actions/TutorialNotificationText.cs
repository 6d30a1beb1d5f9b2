/*
 * Tutorial action that shows a notification message at once or after a delay measured in real
 * time. The timing rules are the same as in SetActiveCell: a delay of zero or less shows the
 * message in OnEnter, and otherwise OnUpdate shows it once the delay has passed.
 */
using HutongGames.PlayMaker;


namespace Calnerex.PlayMaker.Actions
{

    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Fire Notification text message.")]
    public class TutorialNotificationText : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Wait time in seconds")]
        public FsmFloat delay;
        [RequiredField]
        [Tooltip("Notification message text")]
        public string message;
        private float _startTime;
        private float _timer;


        public TutorialNotificationText()
        {
        }


        public override void Reset()
        {
            delay = 1f;
        }


        public override void OnEnter()
        {
            // A non-positive delay shows the message and finishes during entry.
            if (delay.Value <= 0f)
            {
                ShowNotification();
                Finish();
            }
            else
            {
                _startTime = FsmTime.RealtimeSinceStartup;
                _timer = 0f;
            }
        }


        public override void OnUpdate()
        {
            // Elapsed real time since entry is used. For example, with delay = 2 the message is
            // shown on the first frame at least 2 s after OnEnter.
            _timer = FsmTime.RealtimeSinceStartup - _startTime;
            if (_timer >= delay.Value)
            {
                ShowNotification();
                Finish();
            }
        }

        private void ShowNotification()
        {
            // The message is passed as it is, without localization, along with the fixed arguments
            // 0.4f and 100.
            Common.SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(message, 0.4f, 100);
        }
    }
}
