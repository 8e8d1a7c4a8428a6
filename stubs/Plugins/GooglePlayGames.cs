// Stand-in for the Google Play Games plug-in for Unity (GooglePlayGames, GooglePlayGames.BasicApi,
// GooglePlayGames.OurUtils): the client configuration and the platform's initialize/activate/sign-out state.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		PlayGamesClientConfiguration() { }

		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames.OurUtils
{
	internal static class Logger
	{
		internal static void d(string message)
		{
			if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[Play Games Plugin] " + message);
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get; private set; }

		public PlayGamesClientConfiguration Configuration { get; private set; }
		public bool IsActive { get; private set; }
		public bool IsSignedOut { get; private set; }

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			Configuration = configuration ?? PlayGamesClientConfiguration.DefaultConfiguration;
		}

		/// <summary>Creates the instance with this configuration.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform(configuration);
			OurUtils.Logger.d("initialized");
		}

		/// <summary>Makes the instance (created with the default configuration if need be) the active platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
			Instance.IsActive = true;
			OurUtils.Logger.d("activated");
			return Instance;
		}

		/// <summary>Marks the platform signed out; the engine's local social user is signed out too, by putting a
		/// fresh local platform (whose user is not signed in) in place of the active one.</summary>
		public void SignOut()
		{
			IsSignedOut = true;
			if (Social.Active != null && Social.Active.GetType() == typeof(LocalSocialPlatform)) Social.Active = new LocalSocialPlatform();
			OurUtils.Logger.d("signed out");
		}
	}
}
