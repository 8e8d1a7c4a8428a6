using System;

/// <summary>
/// The game's achievements; the number is the index into the save block's achievement list, as
/// the callers of SparkleCommunityManager.unlockAchivement pass it.
/// </summary>
public enum AchievementID
{
	ACH_LEVEL_1 = 0,
	ACH_LEVEL_5 = 1,
	ACH_CHANGE_LAYER = 2,
	ACH_KILL_OPTIONAL_OPPONENT = 3,
	ACH_GALLERY_SNAPSHOT = 4,
	ACH_EAT_ROSE = 5,
	ACH_MOVABLE_SPECIE_DIED = 6,
	ACH_KILL_SPECIE_10 = 7,
	ACH_DISTRACTOR_HIT = 8,
	ACH_TAKE_DAMAGE = 9,
	ACH_LEVEL_50 = 10,
	ACH_11 = 11,
	ACH_LAST_LEVEL_UNLOCKED = 12
}

public enum LeaderboardID
{
	Default
}

public enum StatisticID
{
	Default
}

/// <summary>
/// Flags, so IsPlatform can test a combination of platforms.
/// </summary>
[Flags]
public enum GamePlatform
{
	Standalone = 1,
	Android = 2
}

public enum PlatformStatus
{
	NotInitialized,
	Initalized
}
