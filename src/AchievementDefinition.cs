/*
 * Builds a fixed, ordered catalog of AchievementInfo entries once and exposes it through
 * achievements. The static constructor fills one entry per block and passes it to AddAchievement,
 * which stamps a running posIndex and appends it. List order and posIndex therefore both follow
 * the order of the blocks below. Most entries form tiered groups that share a counter or hash set
 * ID, a name key and an icon, and every tier after a group's first sets countPrevLevel to the
 * previous tier's countRequired. The public string constants hold counter, hash set and
 * achievement IDs, and several of the entries below use them.
 */
using System.Collections.Generic;

/// <summary>
/// A static class, so there is one shared catalog and no instance to create.
/// </summary>
public static class AchievementDefinition
{
	/// <summary>
	/// Counter IDs. A Counter-type entry names one of these in counterId, and cCounterStars is also
	/// used as the icon name for the stars tiers.
	/// </summary>
	public const string cCounterStars = "stars";
	public const string cCounterBoosterUse = "booster_use";
	public const string cCounterEarnedCoins = "earned_coins";
	public const string cCounterGreatAccuracy = "great_accuracy";
	public const string cCounterLevelBonusSuccessCount = "level_bonus_success";
	public const string cCounterThreeStarsLevelsCount = "three_stars_levels";
	public const string cCounterScoreSum = "score_sum";
	public const string cCounterPlayTimeSum = "play_time_sum";
	public const string cCounterCollectedDiamonds = "collected_diamonds";
	public const string cCounterPlayerMoves = "player_moves";

	/// <summary>
	/// Hash set IDs. HashSetCount entries name one of these in hashSetId and leave counterId null.
	/// </summary>
	public const string cHashSetBonusLevelsCompleted = "bonus_levels_completed";
	public const string cHashSetTutorialShown = "tutorial_shown";

	/// <summary>
	/// These strings are used as the achievementId of the matching Misc entries, so code that holds
	/// a constant and the catalog share one string.
	/// </summary>
	public const string cAchievementFirstLevelComplete = "first_level_complete";
	public const string cAchievementBoosterBuy = "booster_buy";
	public const string cAchievementFacebookLogin = "facebook_login";
	public const string cAchievementFacebookInvite = "facebook_invite";
	public const string cAchievementFirstSystemUnlock = "first_system_unlock";

	/// <summary>
	/// Private localization keys, one per tiered group, so all tiers of a group get the same
	/// nameKey. No tier sets formatArgument, so when the text has a brace GetDisplayName fills in
	/// FormatCounter(countRequired); for stars_50 that is FormatCounter(50).
	/// </summary>
	const string cNameKeyAchievementStarsCount = "AchievementStarsCount";
	const string cNameKeyAchievementBoosterUseCount = "AchievementBoosterUseCount";
	const string cNameKeyAchievementEarnedCoinsCount = "AchievementEarnedCoinsCount";
	const string cNameKeyAchievementLevelBonusQuest = "AchievementLevelBonusQuest";
	const string cNameKeyAchievementGreatAccuracy = "AchievementGreatAccuracy";
	const string cNameKeyAchievementBonusLevelCount = "AchievementBonusLevelCount";
	const string cNameKeyAchievementGamePlayTime = "AchievementGamePlayTime";
	const string cNameKeyAchievementReachScoreSum = "AchievementReachScoreSum";
	const string cNameKeyAchievementCollectDiamonds = "AchievementCollectDiamonds";

	/// <summary>
	/// Backing list for the catalog; within this class only AddAchievement adds to it. Static field
	/// initializers run before the static constructor body, so the list already exists when the
	/// first AddAchievement call runs.
	/// </summary>
	static readonly List<AchievementInfo> _achievements = new List<AchievementInfo>();
	/// <summary>
	/// The last posIndex handed out. It starts at 0 and is incremented before use, so the first
	/// entry gets 1 and the 44th and last entry gets 44.
	/// </summary>
	static int _achievementPosIndex = 0;
	
	/// <summary>
	/// Returns the backing list itself, not a copy, so changes made through it change the catalog.
	/// Reading this property triggers the static constructor first, so the list is already full
	/// when the getter returns.
	/// </summary>
	public static IList<AchievementInfo> achievements
	{
		get { return _achievements; }
	}
	
	/// <summary>
	/// Runs once, before the first use of a non-const static member; reading a const field does not
	/// trigger it, because consts are inlined. Each block starts with a fresh AchievementInfo.
	/// Reusing one object would put the same instance in the list several times and leave every
	/// copy with the last posIndex.
	/// </summary>
	static AchievementDefinition()
	{
		AchievementInfo info;
		
		#region Stars collected count

		// 25
		info = new AchievementInfo();
		// First stars tier. countPrevLevel is not set here, so it stays 0, and this entry gets
		// posIndex 1. Nothing here checks for duplicates; each achievementId and gpgsId below is
		// unique only because the literals differ.
		info.achievementId = "stars_25";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_25";
		info.rewardCoins = 50;
		info.nameKey = cNameKeyAchievementStarsCount;
		// The counter ID string doubles as the icon name here, while the other groups use separate
		// icon literals.
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		// All eight stars tiers share this counterId. They differ only in their IDs,
		// countRequired, countPrevLevel and rewardCoins.
		info.counterId = cCounterStars;
		info.countRequired = 25;
		AddAchievement(info);
		
		// 50
		info = new AchievementInfo();
		info.achievementId = "stars_50";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_50";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		// Chains to the tier before it: 25 is stars_25's countRequired. Changing a threshold means
		// updating both that tier's countRequired and the next tier's countPrevLevel, or the pair
		// stops lining up.
		info.countPrevLevel = 25;
		info.countRequired = 50;
		AddAchievement(info);
		
		// 100
		info = new AchievementInfo();
		info.achievementId = "stars_100";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_100";
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 50;
		info.countRequired = 100;
		AddAchievement(info);
		
		// 150
		info = new AchievementInfo();
		info.achievementId = "stars_150";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_150";
		// The reward repeats stars_100's 150. Within each group, rewards never decrease from one
		// tier to the next, but they may stay the same.
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 100;
		info.countRequired = 150;
		AddAchievement(info);
		
		// 200
		info = new AchievementInfo();
		info.achievementId = "stars_200";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_200";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 150;
		info.countRequired = 200;
		AddAchievement(info);
		
		// 250
		info = new AchievementInfo();
		info.achievementId = "stars_250";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_250";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 200;
		info.countRequired = 250;
		AddAchievement(info);
		
		// 300
		info = new AchievementInfo();
		info.achievementId = "stars_300";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_300";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 250;
		info.countRequired = 300;
		AddAchievement(info);
		
		// 350
		info = new AchievementInfo();
		info.achievementId = "stars_350";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_STARS_350";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementStarsCount;
		info.iconName = cCounterStars;
		info.type = AchievementType.Counter;
		info.counterId = cCounterStars;
		info.countPrevLevel = 300;
		info.countRequired = 350;
		// Last stars tier, with posIndex 8. No later tier chains from its 350, so raising it only
		// affects this entry.
		AddAchievement(info);

		#endregion


		#region Earned coins

		// 1000
		info = new AchievementInfo();
		info.achievementId = "earned_coins_1000";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_EARNED_COINS_1000";
		// Only the four earned-coins tiers set gpgsStepsCount, each to 100. Every other entry
		// leaves it at 0.
		info.gpgsStepsCount = 100;
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementEarnedCoinsCount;
		// From here on, icon names are inline literals rather than constants.
		info.iconName = "coins";
		info.type = AchievementType.Counter;
		info.counterId = cCounterEarnedCoins;	
		info.countRequired = 1000;
		AddAchievement(info);

		// 2500
		info = new AchievementInfo();
		info.achievementId = "earned_coins_2500";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_EARNED_COINS_2500";
		info.gpgsStepsCount = 100;
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementEarnedCoinsCount;
		info.iconName = "coins";
		info.type = AchievementType.Counter;
		info.counterId = cCounterEarnedCoins;
		// Chains to earned_coins_1000. The thresholds run 1000, 2500, 6000 and 10000, so each
		// countPrevLevel repeats one of those values.
		info.countPrevLevel = 1000;
		info.countRequired = 2500;
		AddAchievement(info);
		
		// 6000
		info = new AchievementInfo();
		info.achievementId = "earned_coins_6000";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_EARNED_COINS_6000";
		info.gpgsStepsCount = 100;
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementEarnedCoinsCount;
		info.iconName = "coins";
		info.type = AchievementType.Counter;
		info.counterId = cCounterEarnedCoins;
		info.countPrevLevel = 2500;
		info.countRequired = 6000;
		AddAchievement(info);
		
		// 10000
		info = new AchievementInfo();
		info.achievementId = "earned_coins_10000";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_EARNED_COINS_10000";
		info.gpgsStepsCount = 100;
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementEarnedCoinsCount;
		info.iconName = "coins";
		info.type = AchievementType.Counter;
		info.counterId = cCounterEarnedCoins;
		info.countPrevLevel = 6000;
		info.countRequired = 10000;
		AddAchievement(info);

		#endregion


		#region Complete level bonus quest

		// 10
		info = new AchievementInfo();
		info.achievementId = "bonus_quest_10";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_QUEST_10";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementLevelBonusQuest;
		info.iconName = "levelBonusQuest";
		info.type = AchievementType.Counter;
		// Uses the level_bonus_success counter, with four tiers at 10, 25, 50 and 80.
		info.counterId = cCounterLevelBonusSuccessCount;
		info.countRequired = 10;
		AddAchievement(info);
		
		// 25
		info = new AchievementInfo();
		info.achievementId = "bonus_quest_25";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_QUEST_25";
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementLevelBonusQuest;
		info.iconName = "levelBonusQuest";
		info.type = AchievementType.Counter;
		info.counterId = cCounterLevelBonusSuccessCount;
		info.countPrevLevel = 10;
		info.countRequired = 25;
		AddAchievement(info);
		
		// 50
		info = new AchievementInfo();
		info.achievementId = "bonus_quest_50";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_QUEST_50";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementLevelBonusQuest;
		info.iconName = "levelBonusQuest";
		info.type = AchievementType.Counter;
		info.counterId = cCounterLevelBonusSuccessCount;
		info.countPrevLevel = 25;
		info.countRequired = 50;
		AddAchievement(info);
		
		// 80
		info = new AchievementInfo();
		info.achievementId = "bonus_quest_80";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_QUEST_80";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementLevelBonusQuest;
		info.iconName = "levelBonusQuest";
		info.type = AchievementType.Counter;
		info.counterId = cCounterLevelBonusSuccessCount;
		info.countPrevLevel = 50;
		info.countRequired = 80;
		AddAchievement(info);

		#endregion
		

		#region Complete Bonus Level

		// 2
		info = new AchievementInfo();
		info.achievementId = "bonus_level_2";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_LEVEL_2";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementBonusLevelCount;
		info.iconName = "bonusLevels";
		// HashSetCount tiers refer to a hash set instead of a counter, so counterId keeps its null
		// default and hashSetId is set instead.
		info.type = AchievementType.HashSetCount;
		info.hashSetId = cHashSetBonusLevelsCompleted;
		// As the group's first tier it sets no countPrevLevel. The following tiers chain 2, 5 and
		// 10.
		info.countRequired = 2;
		AddAchievement(info);
		
		// 5
		info = new AchievementInfo();
		info.achievementId = "bonus_level_5";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_LEVEL_5";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementBonusLevelCount;
		info.iconName = "bonusLevels";
		info.type = AchievementType.HashSetCount;
		info.hashSetId = cHashSetBonusLevelsCompleted;
		info.countPrevLevel = 2;
		info.countRequired = 5;
		AddAchievement(info);
		
		// 10
		info = new AchievementInfo();
		info.achievementId = "bonus_level_10";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_LEVEL_10";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementBonusLevelCount;
		info.iconName = "bonusLevels";
		info.type = AchievementType.HashSetCount;
		info.hashSetId = cHashSetBonusLevelsCompleted;
		info.countPrevLevel = 5;
		info.countRequired = 10;
		AddAchievement(info);
		
		// 15
		info = new AchievementInfo();
		info.achievementId = "bonus_level_15";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BONUS_LEVEL_15";
		info.rewardCoins = 250;
		info.nameKey = cNameKeyAchievementBonusLevelCount;
		info.iconName = "bonusLevels";
		info.type = AchievementType.HashSetCount;
		info.hashSetId = cHashSetBonusLevelsCompleted;
		info.countPrevLevel = 10;
		info.countRequired = 15;
		AddAchievement(info);

		#endregion
		
		
		#region Game play time

		// 30m
		info = new AchievementInfo();
		info.achievementId = "game_play_time_30";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GAME_PLAY_TIME_30";
		info.rewardCoins = 50;
		info.nameKey = cNameKeyAchievementGamePlayTime;
		info.iconName = "time";
		info.type = AchievementType.Counter;
		info.counterId = cCounterPlayTimeSum;
		// counterCoeficient is set only on the play time tiers (60) and the score tiers (1000);
		// all other entries keep 0. The 30m to 480m labels match countRequired 30 to 480 directly,
		// and the factor 60 is stored beside the count rather than folded into it.
		info.counterCoeficient = 60;
		info.countRequired = 30;
		AddAchievement(info);
		
		// 90m
		info = new AchievementInfo();
		info.achievementId = "game_play_time_90";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GAME_PLAY_TIME_90";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementGamePlayTime;
		info.iconName = "time";
		info.type = AchievementType.Counter;
		info.counterId = cCounterPlayTimeSum;
		info.counterCoeficient = 60;
		// Chains to game_play_time_30. Both fields use the same small units as the tier labels,
		// not the raw counter.
		info.countPrevLevel = 30;
		info.countRequired = 90;
		AddAchievement(info);
		
		// 240m
		info = new AchievementInfo();
		info.achievementId = "game_play_time_240";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GAME_PLAY_TIME_240";
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementGamePlayTime;
		info.iconName = "time";
		info.type = AchievementType.Counter;
		info.counterId = cCounterPlayTimeSum;
		info.counterCoeficient = 60;
		info.countPrevLevel = 90;
		info.countRequired = 240;
		AddAchievement(info);
		
		// 480m
		info = new AchievementInfo();
		info.achievementId = "game_play_time_480";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GAME_PLAY_TIME_480";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementGamePlayTime;
		info.iconName = "time";
		info.type = AchievementType.Counter;
		info.counterId = cCounterPlayTimeSum;
		info.counterCoeficient = 60;
		info.countPrevLevel = 240;
		info.countRequired = 480;
		AddAchievement(info);

		#endregion

		
		#region Reach points sum

		// 250k
		info = new AchievementInfo();
		info.achievementId = "reach_score_250k";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_REACH_SCORE_250K";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementReachScoreSum;
		info.iconName = "score";
		info.type = AchievementType.Counter;
		info.counterId = cCounterScoreSum;
		// The factor 1000 matches the gap between the 250k label and countRequired 250, since 250
		// × 1000 = 250,000. countRequired stays in the label's units.
		info.counterCoeficient = 1000;
		info.countRequired = 250;
		AddAchievement(info);
		
		// 500k
		info = new AchievementInfo();
		info.achievementId = "reach_score_500k";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_REACH_SCORE_500K";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementReachScoreSum;
		info.iconName = "score";
		info.type = AchievementType.Counter;
		info.counterId = cCounterScoreSum;
		info.counterCoeficient = 1000;
		info.countPrevLevel = 250;
		info.countRequired = 500;
		AddAchievement(info);
		
		// 1000k
		info = new AchievementInfo();
		info.achievementId = "reach_score_1000k";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_REACH_SCORE_1000K";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementReachScoreSum;
		info.iconName = "score";
		info.type = AchievementType.Counter;
		info.counterId = cCounterScoreSum;
		info.counterCoeficient = 1000;
		info.countPrevLevel = 500;
		info.countRequired = 1000;
		AddAchievement(info);
		
		// 1500k
		info = new AchievementInfo();
		info.achievementId = "reach_score_1500k";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_REACH_SCORE_1500K";
		info.rewardCoins = 300;
		info.nameKey = cNameKeyAchievementReachScoreSum;
		info.iconName = "score";
		info.type = AchievementType.Counter;
		info.counterId = cCounterScoreSum;
		info.counterCoeficient = 1000;
		// countPrevLevel 1000 here equals reach_score_1000k's countRequired, in the same
		// thousand-scaled units as that tier's label.
		info.countPrevLevel = 1000;
		info.countRequired = 1500;
		AddAchievement(info);
		
		// 2000k
		info = new AchievementInfo();
		info.achievementId = "reach_score_2000k";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_REACH_SCORE_2000K";
		info.rewardCoins = 300;
		info.nameKey = cNameKeyAchievementReachScoreSum;
		info.iconName = "score";
		info.type = AchievementType.Counter;
		info.counterId = cCounterScoreSum;
		info.counterCoeficient = 1000;
		info.countPrevLevel = 1500;
		info.countRequired = 2000;
		AddAchievement(info);

		#endregion
		

		#region Collect diamonds

		// 500
		info = new AchievementInfo();
		info.achievementId = "collect_diamonds_500";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_COLLECT_DIAMONDS_500";
		info.rewardCoins = 50;
		info.nameKey = cNameKeyAchievementCollectDiamonds;
		info.iconName = "diamonds";
		info.type = AchievementType.Counter;
		// The three diamond tiers chain 500, 900 and 1300 on the collected_diamonds counter.
		info.counterId = cCounterCollectedDiamonds;
		info.countRequired = 500;
		AddAchievement(info);
		
		// 900
		info = new AchievementInfo();
		info.achievementId = "collect_diamonds_900";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_COLLECT_DIAMONDS_900";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementCollectDiamonds;
		info.iconName = "diamonds";
		info.type = AchievementType.Counter;
		info.counterId = cCounterCollectedDiamonds;
		info.countPrevLevel = 500;
		info.countRequired = 900;
		AddAchievement(info);
		
		// 1300
		info = new AchievementInfo();
		info.achievementId = "collect_diamonds_1300";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_COLLECT_DIAMONDS_1300";
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementCollectDiamonds;
		info.iconName = "diamonds";
		info.type = AchievementType.Counter;
		info.counterId = cCounterCollectedDiamonds;
		info.countPrevLevel = 900;
		info.countRequired = 1300;
		AddAchievement(info);

		#endregion
		

		#region Booster use sum

		// 10
		info = new AchievementInfo();
		info.achievementId = "booster_use_10";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BOOSTER_USE_10";
		info.rewardCoins = 50;
		info.nameKey = cNameKeyAchievementBoosterUseCount;
		info.iconName = "useBooster";
		info.type = AchievementType.Counter;
		// The three booster tiers chain 10, 20 and 50 on the booster_use counter.
		info.counterId = cCounterBoosterUse;
		info.countRequired = 10;
		AddAchievement(info);
		
		// 20
		info = new AchievementInfo();
		info.achievementId = "booster_use_20";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BOOSTER_USE_20";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementBoosterUseCount;
		info.iconName = "useBooster";
		info.type = AchievementType.Counter;
		info.counterId = cCounterBoosterUse;
		info.countPrevLevel = 10;
		info.countRequired = 20;
		AddAchievement(info);
		
		// 50
		info = new AchievementInfo();
		info.achievementId = "booster_use_50";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BOOSTER_USE_50";
		info.rewardCoins = 150;
		info.nameKey = cNameKeyAchievementBoosterUseCount;
		info.iconName = "useBooster";
		info.type = AchievementType.Counter;
		info.counterId = cCounterBoosterUse;
		info.countPrevLevel = 20;
		info.countRequired = 50;
		AddAchievement(info);

		#endregion
		

		#region Great accuracy levels count
		
		// 50
		info = new AchievementInfo();
		info.achievementId = "great_accuracy_50";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GREAT_ACCURACY_50";
		info.rewardCoins = 50;
		info.nameKey = cNameKeyAchievementGreatAccuracy;
		info.iconName = "accuracy";
		info.type = AchievementType.Counter;
		// The three accuracy tiers chain 50, 100 and 300 on the great_accuracy counter, the widest
		// last step in the catalog.
		info.counterId = cCounterGreatAccuracy;
		info.countRequired = 50;
		AddAchievement(info);
		
		// 100
		info = new AchievementInfo();
		info.achievementId = "great_accuracy_100";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GREAT_ACCURACY_100";
		info.rewardCoins = 100;
		info.nameKey = cNameKeyAchievementGreatAccuracy;
		info.iconName = "accuracy";
		info.type = AchievementType.Counter;
		info.counterId = cCounterGreatAccuracy;
		info.countPrevLevel = 50;
		info.countRequired = 100;
		AddAchievement(info);
		
		// 300
		info = new AchievementInfo();
		info.achievementId = "great_accuracy_300";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_GREAT_ACCURACY_300";
		info.rewardCoins = 200;
		info.nameKey = cNameKeyAchievementGreatAccuracy;
		info.iconName = "accuracy";
		info.type = AchievementType.Counter;
		info.counterId = cCounterGreatAccuracy;
		info.countPrevLevel = 100;
		info.countRequired = 300;
		AddAchievement(info);

		#endregion
		

		#region Misc

		// Single-shot entries. type is not set, so it keeps the enum's zero default. countRequired
		// and countPrevLevel stay 0, and counterId and hashSetId stay null.
		info = new AchievementInfo();
		info.achievementId = cAchievementFirstLevelComplete;
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_FIRST_LEVEL_COMPLETE";
		info.rewardCoins = 50;
		// Each Misc entry gives its name key inline and uses it once. With countRequired left at
		// 0, a brace in the text would be filled with FormatCounter(0).
		info.nameKey = "AchievementFirstLevelComplete";
		info.iconName = "firstLevel";
		AddAchievement(info);

		info = new AchievementInfo();
		info.achievementId = cAchievementFirstSystemUnlock;
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_FIRST_SYSTEM_UNLOCK";
		info.rewardCoins = 50;
		info.nameKey = "AchievementFristSystemUnlock";
		info.iconName = "firstSystem";
		AddAchievement(info);
		
		info = new AchievementInfo();
		info.achievementId = cAchievementBoosterBuy;
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_BOOSTER_BUY";
		// At 75, this is the only reward in the catalog that is not a multiple of 50.
		info.rewardCoins = 75;
		info.nameKey = "AchievementBoosterBuy";
		info.iconName = "boosterBuy";
		AddAchievement(info);

		info = new AchievementInfo();
		info.achievementId = cAchievementFacebookLogin;
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_FACEBOOK_LOGIN";
		info.rewardCoins = 50;
		info.nameKey = "AchievementFacebookLogin";
		info.iconName = "facebookLogin";
		AddAchievement(info);
		
		info = new AchievementInfo();
		info.achievementId = cAchievementFacebookInvite;
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_FACEBOOK_INVITE";
		info.rewardCoins = 50;
		info.nameKey = "AchievementFacebookInvite";
		info.iconName = "facebookInvite";
		AddAchievement(info);

		info = new AchievementInfo();
		// Unlike the other Misc entries, this achievementId is a literal rather than a public
		// constant.
		info.achievementId = "watch_all_tutorials";
		info.gpgsId = "GPGS_ACHIEVEMENT_ID_WATCH_ALL_TUTORIALS";
		info.rewardCoins = 50;
		info.nameKey = "AchievementWatchAllTutorials";
		info.iconName = "tutorial";
		// The only Misc entry with a type: it refers to the tutorial_shown hash set with
		// countRequired 7. It is the last entry added, so its posIndex is 44.
		info.type = AchievementType.HashSetCount;
		info.hashSetId = cHashSetTutorialShown;
		info.countRequired = 7;
		AddAchievement(info);

		#endregion
	}
	
	/// <summary>
	/// Stamps the next posIndex and then appends the entry, so posIndex always equals its list
	/// index plus one (stars_25: index 0, posIndex 1). Inserting a block anywhere but the end
	/// shifts posIndex for every later entry.
	/// </summary>
	static void AddAchievement(AchievementInfo achievementInfo)
	{
		_achievementPosIndex++;
		achievementInfo.posIndex = _achievementPosIndex;
		
		_achievements.Add(achievementInfo);
	}
}
