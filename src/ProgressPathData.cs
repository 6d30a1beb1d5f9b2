/*
 * Describes the progression route as an editor-created asset. Sections group a range of level
 * numbers together with a star requirement. Each level entry carries its file, an optional
 * tutorial, star and bonus rewards, bonus settings and music.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ProgressPathSection
{
	public int sectionNumber;
	public string name;
	public int fromLevelNumber;
	public int toLevelNumber;
	public int starsRequired;
}

[System.Serializable]
public class ProgressPathLevel
{
    public int levelNumber;
    public string bonusName;
    public string levelFile;
    public string tutorialBefore;
    public int rewardStar1;
    public int rewardStar2;
    public int rewardStar3;
    public int rewardBonus;
    public LevelBonusType levelBonusType;
    public int levelBonusCount;
    public string musicFile;
    /// <summary>
    /// Excluded from serialization, so the cached id is rebuilt on first access after loading.
    /// </summary>
    [NonSerialized]
    private string _levelId;

    /// <summary>
    /// Built on first access and then cached. Level 7 gives "7", and "7_Bonus" when bonusName is
    /// non-empty. Later changes to levelNumber or bonusName don't change an id that is already
    /// cached.
    /// </summary>
    public string levelId
    {
        get
        {
            if (_levelId == null)
            {
                _levelId = levelNumber.ToString();
                if (!string.IsNullOrEmpty(bonusName))
                {
                    _levelId += "_Bonus";
                }
            }
            return _levelId;
        }   
    }
}

[CreateAssetMenu(fileName = "ProgressPath", menuName = "Calnerex/Progress Path Data", order = 100)]
public class ProgressPathData : ScriptableObject {
  
    public ProgressPathSection[] sections;
	public ProgressPathLevel[] levels;

}
