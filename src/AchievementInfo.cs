/*
 * Holds one catalog entry's data and builds its display name from the localized nameKey text.
 */
using System;
using System.Linq;

[Serializable]
public class AchievementInfo
{
	public string achievementId;
	public string iconName;
	public string nameKey;
	public string gpgsId;
	public int gpgsStepsCount;
	public string formatArgument;
	public AchievementType type;
	public int rewardCoins;
	public int countRequired;
	public int countPrevLevel;
	public float counterCoeficient;
	public string counterId;
	public string hashSetId;
	public string[] hashSetContainsRquired;
	public int posIndex;

	public string GetDisplayName()
	{
		var displayName = GlobalManager.Localization.GetText(nameKey);
		if (displayName.Contains('{'))
		{
			// Only text containing a brace is formatted; a null formatArgument falls back to
			// FormatCounter(countRequired).
			displayName = string.Format(displayName, formatArgument ?? GameUtils.FormatCounter(countRequired));
		}

		return displayName;
	}
}
