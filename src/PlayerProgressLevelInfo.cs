/*
 * Keeps a player's per-level progress and converts it to and from BSON. PlayerProgressLevelInfo
 * maps each field onto a BSON key of the same name. PlayerProgressInfo writes a header document
 * holding the level count, then one document per level, and reads them back in that same order.
 * FoceLevelInfo returns a level's entry and appends a new one when none exists, while
 * FindLevelInfo only looks one up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Shared;
using System.Linq;

[System.Serializable]
public class PlayerProgressLevelInfo
{
    public string levelName;
    public int starsCount;
    public int maxScore;
    public float maxAccuracy;
    public int minMoves;

    public DateTime lastPlayTime;
    public int playedSecondsSum;
    public int playedCountFail;
    public int playedCountSuccess;
    public int levelBonusSuccess;

    public PlayerProgressLevelInfo()
    {
    }

    /// <summary>
    /// Only levelBonusSuccess is checked with ContainsKey and falls back to 0; every other key is
    /// read and cast without a check.
    /// </summary>
    public PlayerProgressLevelInfo(BsonObject bsonObject)
    {
        levelName = (string)bsonObject["levelName"];
        starsCount = (int)bsonObject["starsCount"];
        maxAccuracy = (float)bsonObject["maxAccuracy"];
        maxScore = (int)bsonObject["maxScore"];
        minMoves = (int)bsonObject["minMoves"];
        lastPlayTime = (DateTime)bsonObject["lastPlayTime"];
        playedSecondsSum = (int)bsonObject["playedSecondsSum"];
        playedCountSuccess = (int)bsonObject["playedCountSuccess"];
        playedCountFail = (int)bsonObject["playedCountFail"];

        if (bsonObject.ContainsKey("levelBonusSuccess"))
            levelBonusSuccess = (int)bsonObject["levelBonusSuccess"];
        else
            levelBonusSuccess = 0;
    }

    public int playedCount
    {
        get
        {
            return playedCountFail + playedCountSuccess;
        }
    }

    /// <summary>
    /// True once the level has succeeded at least once, however many failures there were.
    /// </summary>
    public bool isDoneSuccess
    {
        get
        {
            return playedCountSuccess > 0;
        }
    }

    public void SerializeToBson(BsonObject bsonObject)
    {
        bsonObject["levelName"] = levelName;
        bsonObject["starsCount"] = starsCount;
        bsonObject["maxAccuracy"] = maxAccuracy;
        bsonObject["maxScore"] = maxScore;
        bsonObject["minMoves"] = minMoves;
        bsonObject["lastPlayTime"] = lastPlayTime;
        bsonObject["playedSecondsSum"] = playedSecondsSum;
        bsonObject["playedCountSuccess"] = playedCountSuccess;
        bsonObject["playedCountFail"] = playedCountFail;
        bsonObject["levelBonusSuccess"] = levelBonusSuccess;
    }

    /// <summary>
    /// A shallow copy; every field is either a value type or a string.
    /// </summary>
    public PlayerProgressLevelInfo Clone()
    {
        return (PlayerProgressLevelInfo)MemberwiseClone();
    }
}

[System.Serializable]
public class PlayerProgressInfo
{
    public int newSystemCheckStarsCount;
    public PlayerProgressLevelInfo[] levels;

    public PlayerProgressInfo()
    {
    }

    public PlayerProgressLevelInfo FoceLevelInfo(string levelName)
    {
        // Linear search over levels, which must not be null; if names repeat, the first match is
        // returned.
        var levelInfo = levels.FirstOrDefault(o => o.levelName == levelName);
        if (levelInfo == null)
        {
            levelInfo = new PlayerProgressLevelInfo { levelName = levelName };
            // The new object is a distinct reference, so Union appends it and builds a new array.
            // For example, with three levels and no "5", FoceLevelInfo("5") leaves four levels and
            // returns the added entry.
            levels = levels.Union(new[] { levelInfo }).ToArray();
        }

        return levelInfo;
    }

    public PlayerProgressLevelInfo FindLevelInfo(string levelName)
    {
        return levels.FirstOrDefault(o => o.levelName == levelName);
    }

    /// <summary>
    /// Reads a header document first, then exactly levelsCount level documents in order; this must
    /// mirror BsonSerialize.
    /// </summary>
    public void BsonDeserialize(BsonReader bsonReader)
    {
        var mainBsonObject = bsonReader.DecodeDocument();
        var levelsLen = (int)mainBsonObject["levelsCount"];
        newSystemCheckStarsCount = (int)mainBsonObject["newSystemCheckStarsCount"];

        var levelsList = new List<PlayerProgressLevelInfo>();

        // Each iteration consumes one further document, so a levelsCount of 3 reads three level
        // documents after the header.
        for (var i = 0; i < levelsLen; i++)
        {
            var bsonObject = bsonReader.DecodeDocument();
            levelsList.Add(new PlayerProgressLevelInfo(bsonObject));
        }

        levels = levelsList.ToArray();
    }

    /// <summary>
    /// levelsCount is written into the header before any level so that BsonDeserialize knows how
    /// many level documents follow.
    /// </summary>
    public void BsonSerialize(BsonWriter bsonWriter)
    {
        var mainBsonObject = new BsonObject();
        mainBsonObject["levelsCount"] = levels.Length;
        mainBsonObject["newSystemCheckStarsCount"] = newSystemCheckStarsCount;
        bsonWriter.EncodeDocument(mainBsonObject);
        for (var i = 0; i < levels.Length; i++)
        {
            var levelInfo = levels[i];
            var bsonObject = new BsonObject();
            levelInfo.SerializeToBson(bsonObject);
            bsonWriter.EncodeDocument(bsonObject);
        }
    }
}
