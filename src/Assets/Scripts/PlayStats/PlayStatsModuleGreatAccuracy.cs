/*
 * Awards bonus score when three moves in a row, each started within half a second of the previous
 * move's end, have accuracy above 0.9. MoveEnd stamps the end time and MoveBegin checks that gap,
 * counts the streak and pays out. After a reward, a 20-second cooldown keeps resetting the streak.
 * MoveBegin reads accuracy from playStatsManager.currentMove, not from its parameter.
 */
using UnityEngine;

namespace Assets.Scripts.PlayStats
{
    public class PlayStatsModuleGreatAccuracy : PlayStatsModuleBase
    {
        const int cCountOfMovesToReward = 3;
        const float cMinimalTimeToNextReward = 20f;
        const float cMinimalNoActionTime= 0.5f;
        const float cMinimalAccuracyRequired = 0.9f;

        const int cRewardScoreAmount = 300;

        int _countLastGreat;
        float _lastMoveEndTime;

        float _lastTakeRewardTime;

        public override void LevelStart(ProgressPathLevel level)
        {
            // Starting at minus the cooldown makes the check in MoveBegin read 0 < 0 at load time,
            // so a reward is possible from the first move.
            _lastTakeRewardTime = -cMinimalTimeToNextReward;
        }

        public override void MoveBegin(IMoveInfo currentMove)
        {
            // Inside the cooldown each move resets the streak, so counting starts fresh only once
            // the 20 seconds have passed.
            if (Time.timeSinceLevelLoad < _lastTakeRewardTime + cMinimalTimeToNextReward)
            {
                _countLastGreat = 0;
                return;
            }

            // A pause longer than 0.5 s since the previous move ended breaks the streak; the
            // current move can still start a new one below.
            if (Time.timeSinceLevelLoad > _lastMoveEndTime + cMinimalNoActionTime)
            {
                _countLastGreat = 0;
            }

            if (playStatsManager.currentMove.accuracy > cMinimalAccuracyRequired)
            {
                _countLastGreat++;
            }

            // For example, great moves at 1.0 s, 1.3 s and 1.6 s with short gaps reach 3 here, pay
            // the reward and reset the count.
            if (_countLastGreat >= cCountOfMovesToReward)
            {
                _countLastGreat = 0;
                _lastTakeRewardTime = Time.timeSinceLevelLoad;
                TakeReward();
            }
        }

        private void TakeReward()
        {
            LevelPlayScript levelPlayScript = Common.SingletonMonoBehaviour<LevelPlayScript>.instance;

            levelPlayScript.NotificationText(GlobalManager.Localization.GetText("NotiGreatAccuracy"), 0.4f, 100);
            levelPlayScript.ActionAddScore(cRewardScoreAmount);
            levelPlayScript.playStats.ActionsCounterIncrement("GreatAccuracy");
        }

        public override void MoveEnd(IMoveInfo currentMove)
        {
            _lastMoveEndTime = Time.timeSinceLevelLoad;
        }
    }
}
