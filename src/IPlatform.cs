using System;

/// <summary>
/// What the game asks of the platform it runs on (Platform.Current): sign-in, save folders and
/// achievement reports.
/// </summary>
public interface IPlatform
{
	void Initialize();
	void Authenticate(Action<bool> authComplete);
	string GetSaveDataPath();
	string GetGalleryDataPath();
	void UnlockAchievement(AchievementID achievement, float complete = 1.0f);
	bool IsPlatform(GamePlatform platform);
	bool IsOverlayActive();
}
