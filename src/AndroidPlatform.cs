/*
 * Implements IPlatform for Android by driving Google Play Games through Unity's Social API.
 * Initialize builds the achievement table and activates Play Games, and it must run before any
 * achievement call, or ProgressAchievement returns without doing anything. Authenticate,
 * ShowLeaderboards and ShowAchievements share the _authInProgress flag, so only one sign-in runs
 * at a time and other requests are refused until the matching callback clears it. The file helpers
 * wrap System.IO calls, log any exception and report failure through their return value rather
 * than throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

public class AndroidPlatform : MonoBehaviour, IPlatform 
{
	/// <summary>
	/// Relative to Application.persistentDataPath: GetSaveDataPath gives
	/// "&lt;persistentDataPath&gt;/SaveStates/".
	/// </summary>
	protected const string saveDataDirPath = "SaveStates/";
	protected const string galleryDataDirPath = "SaveStates/Gallery/";
	/// <summary>
	/// Set to Initalized only by Initialize; until then Status returns the enum's default.
	/// </summary>
	protected PlatformStatus _status;

	/// <summary>
	/// Raised when a sign-in starts and lowered by whichever of the three authentication callbacks
	/// answers it.
	/// </summary>
	protected bool _authInProgress;
	
	protected Achievement_t[] achievements;
	/// <summary>
	/// Position i must hold the Play Games id for AchievementID i, because Initialize casts each
	/// index to AchievementID.
	/// </summary>
	public static string[] AchievementIdsString = { 
			"YOUR_ACHIEVEMENT_ID_01", "YOUR_ACHIEVEMENT_ID_02", "YOUR_ACHIEVEMENT_ID_03",
			"YOUR_ACHIEVEMENT_ID_04", "YOUR_ACHIEVEMENT_ID_05", "YOUR_ACHIEVEMENT_ID_06",
			"YOUR_ACHIEVEMENT_ID_07", "YOUR_ACHIEVEMENT_ID_08", "YOUR_ACHIEVEMENT_ID_09",
			"YOUR_ACHIEVEMENT_ID_10", "YOUR_ACHIEVEMENT_ID_11"
			};

	/// <summary>
	/// The caller's callback, kept while a sign-in is pending; AuthenticateCallback runs it once
	/// and then clears it.
	/// </summary>
	private Action<bool> _authComplete;

	public bool IsAvailable
	{
		get { return true;}
	}
	
	public void Initialize()
	{
		// Entry i maps AchievementID i to AchievementIdsString[i], one entry per id string, so
		// ProgressAchievement ignores an AchievementID with no string.
		int kNumAchievements = AchievementIdsString.Length;
        achievements = new Achievement_t[kNumAchievements];
        for (int i = 0; i < kNumAchievements; ++i)
        {
            achievements[i] = new Achievement_t((AchievementID)i, AchievementIdsString[i], String.Empty, String.Empty);             
        }

		// Builds a default client configuration and installs it on the Play Games instance before
		// Activate makes that instance Unity's Social platform.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.Build();
		PlayGamesPlatform.InitializeInstance(config);
		
		PlayGamesPlatform.DebugLogEnabled = false;

		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate ();
		_status = PlatformStatus.Initalized;
	}

	public void Shutdown() {}

	public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}
	
	public void Authenticate(Action<bool> authComplete)
	{
		
		// A second request during a pending sign-in is answered false at once, so it does not
		// replace the pending callback.
		if (_authInProgress)
		{
			if (Debugger.Platform)
			{
				Debug.Log("Auth in progress");
			}
			if (authComplete != null)
			{
				authComplete(false);
			}
			return;
		}
		
		// If the user is already signed in, authComplete is told so at once.
		if ((Social.localUser == null) || (!Social.localUser.authenticated))
		{
			// Raised before calling Authenticate, so any request that arrives before the callback
			// is refused.
			_authInProgress = true;
		
			_authComplete = authComplete;
			
			Social.localUser.Authenticate(AuthenticateCallback);
		}
		else if (authComplete != null)
		{
			authComplete(true);
		}
	}

	public bool AuthenticationInProgress
	{
		get { return _authInProgress; }
	}

	public void AuthenticateCallback(bool status)
	{
		if (Debugger.Platform)
		{
			Debug.Log("Authenticated: " + status);
		}
		if (_authComplete != null)
		{
			// The field is cleared before the call so each callback runs at most once.
			Action<bool> temp = _authComplete;
			_authComplete = null;
			temp(status);
		}
		// Lowered only after the callback returns, so an Authenticate call made from inside the
		// callback is still refused.
		_authInProgress = false;
	}

	public void UnlockAchievement(AchievementID achievement, float complete = 1.0f)
	{
	    // complete runs from 0 to 1 and is reported as a percentage.
	    ProgressAchievement(achievement, (uint)Mathf.RoundToInt(complete * 100), 100);
	}

    /// <summary>
    /// currProgress goes straight to Social.ReportProgress as a percentage; ids outside the table
    /// and calls made while signed out or mid-sign-in are dropped, not queued.
    /// </summary>
    public void ProgressAchievement(AchievementID achievement, uint currProgress, uint maxProgress)
    {
        if (achievements == null || (int)achievement >= achievements.Length)
        {
            return;
        }

        if (!Authenticated || _authInProgress)
		{
		    return;
		}

		if (Debugger.Platform)
		{
            Debug.Log(string.Format("Android::Achievement \"{0}\" to {1}", achievement, currProgress));
		}

		bool success = true;

		// Map your achievement from index to GPlay/Android ID.
		Social.ReportProgress(achievements[(int)achievement].m_strAchievementID, currProgress, null);
		success = true; // assume success because no callback for progression
		
		if (!success && Debugger.Platform)
		{
			Debug.LogWarning("Set achievement failed");
		}
    }

    public void ResetAchievement(AchievementID achievement)
    {
        // Reports 0 percent for the achievement.
        ProgressAchievement(achievement, 0, 100);
    }

    public string GetSaveDataPath()
    {
        return String.Format("{0}/{1}", Application.persistentDataPath, saveDataDirPath);
    }

    public string GetGalleryDataPath()
    {
        return String.Format("{0}/{1}", Application.persistentDataPath, galleryDataDirPath);
    }

    public bool IsFileExists(string fileName)
    {
        bool result = false;
        try
        {
            // Any exception makes the result false, the same as a missing file.
            result = File.Exists(fileName);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }


        return result;
    }

    public bool ReadFile(string fileName, out byte[] data)
    {
        // On failure the caller gets null data and false.
        data = null;
        bool result = false;
        try
        {
            data = File.ReadAllBytes(fileName);
            result = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return result;
    }

    public bool WriteFile(string fileName, byte[] data)
    {
        bool result = false;
        try
        {
            // Replaces the whole file if it already exists.
            File.WriteAllBytes(fileName, data);
            result = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return result;
    }

    public void DeleteFile(string filePath)
    {
        try
        {
            File.Delete(filePath);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void MoveFile(string srcFilePath, string dstFilePath)
    {
        try
        {
            File.Move(srcFilePath, dstFilePath);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public bool ShouldWriteTempFirst
    {
        get { return true; }
    }

	public string[] GetSaveGamesFiles()
	{
		List<string> saveGameFiles = new List<string>();
		// Always returns an empty array.
		return saveGameFiles.ToArray();
	}

	public PlatformStatus Status
	{
		get { return _status; }
	}

	// we're android :-)
	public bool IsPlatform(GamePlatform platform)
	{
		// Treats GamePlatform as a bit mask, so a combined mask that includes the Android bit also
		// matches.
		return ((this.GamePlatform & platform) != 0);
	}

	public bool EnableTheadedSave
	{
		get { return true; }
	}

	public void CopyFile(string srcFilePath, string dstFilePath)
	{
		try
		{
			// File.Copy without the overwrite flag throws when the target exists, so the old copy
			// is removed first.
			if (File.Exists(dstFilePath))
			{
				File.Delete(dstFilePath);
			}
			
			File.Copy(srcFilePath, dstFilePath);
		}
		catch(Exception e)
		{
			Debug.LogException(e);
		}
	}

    public int Language
    {
        get { return GetLanguage(); }
    }

    // Here are the language enums
    // English,     0
    // Japanese,    1 etc ... look on net :)
    public int GetLanguage()
    {
        // Always returns 0.
        return 0;
    }

   
	public void ReportScore(LeaderboardID leaderboardID, int score, int[] data, bool forceUpdate = false)
	{
	}

    public bool Authenticated
    {
        get { return Social.localUser.authenticated; }
    }


	public GamePlatform GamePlatform
	{
		get { return GamePlatform.Android; }
	}

	public void AuthenticateOnLeaderBoardsCallback(bool status)
	{
		if (Debugger.Platform)
		{
			Debug.Log("Authenticated: " + status);
		}
		// On failure the flag is cleared and no UI is shown.
		_authInProgress = false;
		if (status)
		{
			// Show leaderboards
			Social.ShowLeaderboardUI();
		}
	}

	public void AuthenticateOnAchievementsCallback(bool status)
	{
		if (Debugger.Platform)
		{
			Debug.Log("Authenticated: " + status);
		}
		_authInProgress = false;
		if (status)
		{
			// Show achievements
			Social.ShowAchievementsUI();
		}
	}

	public void ShowLeaderboards()
	{
		// While a sign-in is pending the request is dropped, and no UI opens later.
		if (_authInProgress)
		{
			if (Debugger.Platform)
			{
				Debug.Log("Auth in progress");
			}
			return;
		}
		
		if (!Social.localUser.authenticated)
		{
			// Signs in first; AuthenticateOnLeaderBoardsCallback then opens the leaderboard UI if
			// sign-in succeeds.
			_authInProgress = true;
		
			// Authenticate first
			Social.localUser.Authenticate(AuthenticateOnLeaderBoardsCallback);
		}
		else
		{
			// Show leaderboards
			Social.ShowLeaderboardUI();
		}
	}

	public void ShowAchievements()
	{
		if (_authInProgress)
		{
			if (Debugger.Platform)
			{
				Debug.Log("Auth in progress");
			}
			return;
		}
		
		if (!Social.localUser.authenticated)
		{
			// Signs in first; AuthenticateOnAchievementsCallback then opens the achievements UI if
			// sign-in succeeds.
			_authInProgress = true;
		
			// Authenticate first
			Social.localUser.Authenticate(AuthenticateOnAchievementsCallback);
		}
		else
		{
			// Show achievements
			Social.ShowAchievementsUI();
		}
	}

    public bool OpenURL(string url)
    {
        bool result = false;

        try
        {
            // Any exception is swallowed and the method returns false.
            Application.OpenURL(url);
            result = true;
        }
        catch (Exception)
        {
        }
        return result;
    }

    public bool IsOverlayActive()
    {
        return false;
    }

    public int GetVersion()
    {
        return 0;
    }

}
