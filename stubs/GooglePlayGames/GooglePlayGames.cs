// Stand-in for the Google Play Games plugin, not the plugin: sign-in succeeds, achievement progress
// is recorded for tests to read, the leaderboard UI is only logged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;
		// What was reported as (achievement id, percent).
		public static readonly List<(string Id, double Percent)> Progress = new List<(string, double)>();
		static PlayGamesPlatform instance;

		public static PlayGamesPlatform Instance { get { return instance ??= new PlayGamesPlatform(); } }
		public ILocalUser localUser { get; } = new PlayGamesLocalUser();

		/// <summary>
		/// This stub ignores the configuration.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config) { instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			bool ok = localUser.authenticated;
			if (ok)
				Progress.Add((id, progress));
			Debug.Log("Play Games progress " + id + ": " + progress + (ok ? "" : " (not signed in)"));
			callback(ok);
		}

		/// <summary>
		/// This stub only logs, unlike the plugin, which opens the leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI(string id) { Debug.Log("Play Games leaderboard UI: " + id); }

		public static void Reset() { Progress.Clear(); }
	}

	class PlayGamesLocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		/// <summary>
		/// Sign-in always succeeds at once here, unlike the plugin, where it can fail or be
		/// cancelled.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Debug.Log("Signed in to Play Games");
			callback(true);
		}
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class PendingResult<R> { }
	public class GoogleApiClient { }
	public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
