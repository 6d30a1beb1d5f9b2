using System;
using System.IO;
using System.Linq;
using Shared;
using UnityEngine;

/// <summary>
/// The player's progress over the levels, kept in the secure player prefs as Base64 of the Bson
/// documents that PlayerProgressInfo writes. Loaded on first access.
/// </summary>
public static class PlayerProgressData
{
    internal const string cPrefsKey = "PlayerProgress";
    internal const string cPrefsPassword = "Calnerex.PlayerProgress.7f3a";

    private static PlayerProgressInfo _data;

    public static PlayerProgressInfo data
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

    public static int starsCount
    {
        get { return data.levels.Sum(l => l.starsCount); }
    }

    public static int scoreSum
    {
        get { return data.levels.Sum(l => l.maxScore); }
    }

    public static int levelBonusSuccessCount
    {
        get { return data.levels.Sum(l => l.levelBonusSuccess); }
    }

    /// <summary>
    /// Null when the level was never played.
    /// </summary>
    public static PlayerProgressLevelInfo FindLevelInfo(string levelFile)
    {
        return data.FindLevelInfo(levelFile);
    }

    public static int GetTotalPlayedSecondsSum()
    {
        return data.levels.Sum(l => l.playedSecondsSum);
    }

    /// <summary>
    /// Marks the current stars as checked, so sections unlocked by them are not announced again.
    /// </summary>
    public static void SetNewSystemCheckStarsCount()
    {
        data.newSystemCheckStarsCount = starsCount;
        Save();
    }

    /// <summary>
    /// (Re)reads the stored progress. Nothing stored, a wrong password or a damaged value gives
    /// empty progress.
    /// </summary>
    public static void Load()
    {
        _data = null;
        try
        {
            var stored = SecurePlayerPrefs.GetString(cPrefsKey, cPrefsPassword);
            if (!string.IsNullOrEmpty(stored))
            {
                var loaded = new PlayerProgressInfo();
                using (var stream = new MemoryStream(Convert.FromBase64String(stored)))
                {
                    loaded.BsonDeserialize(new BsonReader(stream));
                }
                _data = loaded;
            }
            else if (SecurePlayerPrefs.HasKey(cPrefsKey))
            {
                Debug.LogWarning("Player progress can't be read, starting with empty progress.");
            }
        }
        catch (Exception exception)
        {
            Debug.LogWarning("Player progress is damaged, starting with empty progress: " + exception.Message);
        }
        if (_data == null)
        {
            _data = new PlayerProgressInfo { levels = new PlayerProgressLevelInfo[0] };
        }
    }

    /// <summary>
    /// Stores the progress; the level end calls it after updating data.FoceLevelInfo(levelFile).
    /// </summary>
    public static void Save()
    {
        using (var stream = new MemoryStream())
        {
            data.BsonSerialize(new BsonWriter(stream));
            SecurePlayerPrefs.SetString(cPrefsKey, Convert.ToBase64String(stream.ToArray()), cPrefsPassword);
        }
        PlayerPrefs.Save();
    }
}
