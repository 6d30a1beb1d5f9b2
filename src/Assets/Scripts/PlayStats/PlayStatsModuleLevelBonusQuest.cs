/*
 * Runs the level's bonus quest, a countdown of qualifying moves. LevelStart copies the quest type
 * and count from the level and reads whether the counter is enabled. MoveEnd tests each finished
 * move against the rule for that type and calls DecCounter. DecCounter either pushes the new count
 * to LevelPlayScript or, on reaching zero, marks the bonus completed with sound and a
 * notification. FillStatsData reports the quest state afterwards. LevelStart must run before moves
 * are reported, since the fields keep their last values otherwise.
 */
using LitJson;
using Common;

namespace Assets.Scripts.PlayStats
{
    public class PlayStatsModuleLevelBonusQuest : PlayStatsModuleBase
    {
        LevelBonusType _levelBonusType;

        int _requiredCount;
        int _counter;
        bool _enabled;

        public override void LevelStart(ProgressPathLevel level)
        {
            // With no level, the quest is switched off and every later call does nothing or writes
            // nothing.
            if (level == null)
            {
                _enabled = false;
                return;
            }

            _levelBonusType = level.levelBonusType;
            _requiredCount = level.levelBonusCount;
            // The counter counts down from the required count. A required count of zero or less
            // means MoveEnd never counts anything and Completed is never reached.
            _counter = _requiredCount;
            _enabled = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelBonusCounterEnabled;
        }

        public override void MoveBegin(IMoveInfo currentMove)
        {
        }

        public override void MoveEnd(IMoveInfo currentMove)
        {
            // Once the counter reaches zero, further moves are ignored, so completion fires only
            // once per level.
            if (_enabled && _counter > 0)
            {
                switch (_levelBonusType)
                {
                    case LevelBonusType.Diamond:
                        {
                            // endCellFirstVisit limits counting to the first arrival on a cell, so
                            // returning to the same diamond does not count again.
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.Diamond)
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.Mine:
                        {
                            // A mine does not count while the shield booster is active. The Mirror
                            // and SlowDown cases below follow the same pattern with their own
                            // boosters.
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.BlinkMine
                                && !SingletonMonoBehaviour<LevelPlayScript>.instance.GetIsModifierActive(typeof(ModifierBoosterShield)))
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.Mirror:
                        {
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.MirrorControl
                                && !SingletonMonoBehaviour<LevelPlayScript>.instance.GetIsModifierActive(typeof(ModifierBoosterMirrorProof)))
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.SlowDown:
                        {
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.SlowDown
                                && !SingletonMonoBehaviour<LevelPlayScript>.instance.GetIsModifierActive(typeof(ModifierBoosterTimeAnomaly)))
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.Router:
                        {
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.Router)
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.Teleport:
                        {
                            // Counts only a behaviour move with no link that goes from one
                            // teleport cell to another, i.e. a jump made by the teleport itself.
                            if (currentMove.endCellFirstVisit
                                && currentMove.isBehaviourMove
                                && currentMove.link == null
                                && currentMove.startCell.cellTypeObject.cellType == CellType.Teleport
                                && currentMove.endCell.cellTypeObject.cellType == CellType.Teleport)
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.CommonCell:
                        {
                            if (currentMove.endCellFirstVisit
                                && currentMove.endCell.cellTypeObject.cellType == CellType.Common)
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.CommonLink:
                        {
                            // Unlike OneMoveLink, the Common and OneDirection link cases also
                            // require moveWithLinkReward.
                            if (currentMove.link != null
                                && currentMove.moveWithLinkReward
                                && currentMove.link.linkTypeObject.linkType == LinkType.Common)
                            {
                                DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.OneMoveLink:
                        {
                            // This case requires no first visit and no link reward: any move along
                            // a one-move link counts.
                            if (currentMove.link != null
                                && currentMove.link.linkTypeObject.linkType == LinkType.OneMove)
                            {
                                 DecCounter();
                            }
                            break;
                        }
                    case LevelBonusType.OneDirectionLink:
                        {
                            if (currentMove.link != null
                                && currentMove.moveWithLinkReward
                                && currentMove.link.linkTypeObject.linkType == LinkType.OneDirection)
                            {
                                DecCounter();
                            }
                            break;
                        }
                }
            }
        }

        void DecCounter()
        {
            // The check is repeated so DecCounter can never push the counter below zero or count
            // while disabled.
            if (_enabled && _counter > 0)
            {
                _counter--;

                // For example, with a required count of 3, the steps 3→2 and 2→1 update the
                // on-screen counter, and 1→0 calls Completed instead of SetLevelBonusCounter.
                if (_counter == 0)
                {
                    Completed();
                }
                else
                {
                    SingletonMonoBehaviour<LevelPlayScript>.instance.SetLevelBonusCounter(_counter);
                }
            }
        }

        void Completed()
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.SetLevelBonusCompleted();

            AudioManager.PlaySound(SoundClipType.LevelBonusCompleted);

            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("NotiLevelBonusCompleted"), 1f, 500);
        }

        public override void FillStatsData(JsonData jsonStatsData)
        {
            if (_enabled)
            {
                // Only an enabled quest adds a "levelBonus" entry. A disabled one leaves the stats
                // object without that key.
                JsonData jsonQuest = new JsonData();

                jsonQuest["levelBonusType"] = _levelBonusType.ToString();
                jsonQuest["requiredCount"] = _requiredCount;
                jsonQuest["counter"] = _counter;

                jsonStatsData["levelBonus"] = jsonQuest;
            }
        }
    }
}
