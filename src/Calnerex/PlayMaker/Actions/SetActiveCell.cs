/*
 * Tutorial action that makes a chosen cell the level's active cell, either at once or after a
 * delay measured in real time. A delay of zero or less applies the cell and finishes in OnEnter.
 * Otherwise OnUpdate compares the elapsed real time with the delay each frame and applies the cell
 * once.
 */
using HutongGames.PlayMaker;


namespace Calnerex.PlayMaker.Actions
{

    [ActionCategory("Calnerex Tutorial")]
    [Tooltip("Set cell as active immediately.")]
    public class SetActiveCell : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Wait time in seconds")]
        public FsmFloat delay;
        [RequiredField]
        [Tooltip("Target cell object")]
        [ObjectType(typeof (CellObject))]
        public FsmGameObject targetCell;
        private float _startTime;
        private float _timer;


        public SetActiveCell()
        {
        }


        public override void Reset()
        {
            // The default is a one-second wait.
            delay = 1f;
        }


        public override void OnEnter()
        {
            // A delay of zero or less applies the cell and finishes during entry, so OnUpdate
            // never has to run.
            if (delay.Value <= 0f)
            {
                ActionSetActiveCell();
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
            // FsmTime.RealtimeSinceStartup is real time, so the time scale does not stretch the
            // wait. For example, with delay = 1.5 the cell is set on the first frame at least 1.5
            // s after entry.
            _timer = FsmTime.RealtimeSinceStartup - _startTime;
            if (_timer >= delay.Value)
            {
                ActionSetActiveCell();
                Finish();
            }
        }

        private void ActionSetActiveCell()
        {
            // The target GameObject is expected to carry a CellObject component, as ObjectType
            // declares.
            CellObject cellObject = targetCell.Value.GetComponent<CellObject>();
            Common.SingletonMonoBehaviour<LevelPlayScript>.instance.TutorialSetActiveCell(cellObject);
        }
    }
}
