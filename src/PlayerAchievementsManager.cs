/*
 * Keeps the player's achievement state in one object that the data getter loads lazily.
 * IncrementCounter and AddHashSetIdentifier update a counter or a hash set, mark every matching
 * achievement whose threshold is now met as reached, and then save; SetReached marks one id
 * directly. Claim moves a reached, unclaimed id into claimed and pays its coins. Whenever a new id
 * is reached or claimed, every AchievementServiceButton in the loaded scenes refreshes its effect.
 */
using System;
using System.Linq;
using LitJson;
using Shared;
using UnityEngine;

/// <summary>
/// The player's achievement state (counters, hash sets, reached and claimed ids), checked against
/// AchievementDefinition on every change and kept as JSON in SecurePlayerPrefs.
/// </summary>
public static class PlayerAchievementsManager
{
    const string cPrefsKey = "player_achievements";
    const string cPrefsPassword = "Calnerex.Achievements";

    /// <summary>
    /// Stays null until the data getter first runs; Load clears it and then fills it.
    /// </summary>
    static PlayerAchievementStateData _data;

    public static PlayerAchievementStateData data
    {
        get
        {
            if (_data == null)
            {
                Load();
            }
            return _data;
        }
    }

    /// <summary>
    /// The counter is created on first use. The raw count is compared against countRequired times
    /// the coefficient, so a negative amount lowers the count but never removes an id that was
    /// already reached.
    /// </summary>
    public static void IncrementCounter(string counterId, int amount)
    {
        PlayerAchievementCounter counter = FindCounter(counterId);
        if (counter == null)
        {
            counter = new PlayerAchievementCounter { counterId = counterId };
            data.counters.Add(counter);
        }
        counter.count += amount;

        foreach (AchievementInfo info in AchievementDefinition.achievements)
        {
            // For example, countRequired 5 with counterCoeficient 100 needs a count of at least
            // 500.
            if (info.type == AchievementType.Counter && info.counterId == counterId &&
                counter.count >= info.countRequired * GetCounterCoeficient(info))
            {
                AddReached(info.achievementId);
            }
        }
        Save();
    }

    public static void AddHashSetIdentifier(string hashSetId, string identifier)
    {
        PlayerAchievementHashSet hashSet = FindHashSet(hashSetId);
        if (hashSet == null)
        {
            hashSet = new PlayerAchievementHashSet { hashSetId = hashSetId };
            data.hashSets.Add(hashSet);
        }
        hashSet.Add(identifier);

        foreach (AchievementInfo info in AchievementDefinition.achievements)
        {
            if (info.type == AchievementType.HashSetCount && info.hashSetId == hashSetId &&
                hashSet.GetCount() >= info.countRequired)
            {
                AddReached(info.achievementId);
            }
        }
        Save();
    }

    /// <summary>
    /// Reporting an already reached id again changes nothing.
    /// </summary>
    public static void SetReached(string achievementId)
    {
        AddReached(achievementId);
        Save();
    }

    public static bool CheckHasNotClaimedAchievements()
    {
        // True when some reached id has not yet been claimed.
        return data.reached.Except(data.claimed).Any();
    }

    public static bool IsReached(string achievementId)
    {
        return data.reached.Contains(achievementId);
    }

    public static bool IsClaimed(string achievementId)
    {
        return data.claimed.Contains(achievementId);
    }

    /// <summary>
    /// Progress in the units of countRequired: the counter divided by counterCoeficient, the count
    /// of distinct hash set entries, or 1 for a reached single event.
    /// </summary>
    public static int GetProgressCount(AchievementInfo info)
    {
        switch (info.type)
        {
            case AchievementType.Counter:
                PlayerAchievementCounter counter = FindCounter(info.counterId);
                // For example, a count of 250 with coefficient 100 gives 2.5, which floors to 2.
                return counter == null ? 0 : Mathf.FloorToInt(counter.count / GetCounterCoeficient(info));

            case AchievementType.HashSetCount:
                PlayerAchievementHashSet hashSet = FindHashSet(info.hashSetId);
                return hashSet == null ? 0 : hashSet.GetCount();

            default:
                // Other achievement types have no stored progress, so this reports 0 or 1 from the
                // reached list.
                return IsReached(info.achievementId) ? 1 : 0;
        }
    }

    /// <summary>
    /// Gives the reward coins of a reached achievement once; false when it is not reached or was
    /// already claimed.
    /// </summary>
    public static bool Claim(AchievementInfo info)
    {
        if (!IsReached(info.achievementId) || IsClaimed(info.achievementId))
        {
            return false;
        }
        // claimed is an array, so it is replaced by a copy with the id appended. It is saved
        // before the coins are added.
        data.claimed = data.claimed.Concat(new[] { info.achievementId }).ToArray();
        Save();

        // Reward coins do not count towards the earned_coins achievements.
        StoreHelper.AddCoinsRewardAfterAction("Achievement", info.rewardCoins, false);
        // Refreshes the buttons because the achievement no longer counts as unclaimed.
        UpdateServiceButtons();
        return true;
    }

    internal static void Load()
    {
        _data = null;
        // Holds an empty or unreadable value when nothing was stored, which falls through to fresh
        // state below.
        string json = SecurePlayerPrefs.GetString(cPrefsKey, cPrefsPassword);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                _data = JsonMapper.ToObject<PlayerAchievementStateData>(json);
            }
            catch (Exception exception)
            {
                // Damaged JSON is logged and replaced by an empty state, so the stored progress is
                // lost at the next Save.
                Debug.LogException(exception);
            }
        }
        if (_data == null)
        {
            _data = new PlayerAchievementStateData();
        }
    }

    static void Save()
    {
        // Goes through the data getter, so saving before any access loads the stored state first.
        SecurePlayerPrefs.SetString(cPrefsKey, JsonMapper.ToJson(data), cPrefsPassword);
        PlayerPrefs.Save();
    }

    static void AddReached(string achievementId)
    {
        // Skips ids that are already present, so the buttons refresh only for new ids. Callers do
        // the saving.
        if (!IsReached(achievementId))
        {
            data.reached = data.reached.Concat(new[] { achievementId }).ToArray();
            UpdateServiceButtons();
        }
    }

    static PlayerAchievementCounter FindCounter(string counterId)
    {
        return data.counters.FirstOrDefault(c => c.counterId == counterId);
    }

    static PlayerAchievementHashSet FindHashSet(string hashSetId)
    {
        return data.hashSets.FirstOrDefault(s => s.hashSetId == hashSetId);
    }

    // counterCoeficient 0 means unset.
    static float GetCounterCoeficient(AchievementInfo info)
    {
        // A value of 0 or below acts as 1, so the threshold becomes countRequired itself.
        return info.counterCoeficient > 0 ? info.counterCoeficient : 1;
    }

    static void UpdateServiceButtons()
    {
        // FindObjectsOfType finds only active objects, so buttons that are not active are not
        // refreshed here.
        foreach (AchievementServiceButton button in UnityEngine.Object.FindObjectsOfType<AchievementServiceButton>())
        {
            button.UpdateEffect();
        }
    }
}
