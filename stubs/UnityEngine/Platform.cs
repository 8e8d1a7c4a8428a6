// Part of the Unity engine stand-in: Social (plain sign-in and achievements that print what they are given) and the UnityEngine.UI namespace placeholder.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	// The plain platform: the local user signs in at once; the rest prints what it is given.
	public class LocalSocialPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			bool signedIn;
			public bool authenticated { get { return signedIn; } }
			public void Authenticate(Action<bool> callback)
			{
				signedIn = true;
				if (callback != null) callback(true);
			}
		}

		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser { get { return user; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress " + achievementID + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}
		public void ShowAchievementsUI() { Debug.Log("Social.ShowAchievementsUI"); }
		public void ShowLeaderboardUI() { Debug.Log("Social.ShowLeaderboardUI"); }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;
		public static ISocialPlatform Active
		{
			get { if (active == null) active = new LocalSocialPlatform(); return active; }
			set { active = value; }
		}
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

// A script has `using UnityEngine.UI;`: the namespace has to exist.
namespace UnityEngine.UI
{
	internal static class NamespacePlaceholder { }
}
