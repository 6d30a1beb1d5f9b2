/*
 * Gives every engine test a fresh start. xUnit builds a new instance for each test, so this
 * constructor runs before each one. It resets the host world, reloads player progress and
 * achievements, and clears the static level-loading choices.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            Host.Reset();
            PlayerProgressData.Load();
            PlayerAchievementsManager.Load();
            LevelLoadingStaticData.loadLevel = null;
            LevelLoadingStaticData.loadLevelFile = null;
            LevelLoadingStaticData.mainStartInSelectedLevelId = null;
            LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.NextLevelInProgress;
        }

        protected static void SetBalance(string itemId, int amount)
        {
            // Taking the whole current balance first makes the later give land on exactly amount,
            // whatever an earlier test left.
            StoreInventory.TakeItem(itemId, StoreInventory.GetItemBalance(itemId));
            StoreInventory.GiveItem(itemId, amount);
        }

        /// <summary>
        /// Find throws nothing for a missing child, but it returns null, and the chained
        /// GetComponent call then fails.
        /// </summary>
        protected static void Press(Component dialog, string button) => dialog.transform.Find(button).GetComponent<Button>().onClick.Invoke();
    }
}
