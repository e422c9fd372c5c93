// Stands in for the Google Play Games plugin: PlayGamesPlatform (sign-in of a local player, achievements, leaderboards, saved games), as Social.Active.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		// Settings: who signs in, and whether sign-in succeeds.
		public static string PlayerId, PlayerName;
		public static bool SignInSucceeds;
		// Kept: achievements by id (a test or host may add one with its TotalSteps first) and each leaderboard's best score.
		public static readonly Dictionary<string, Achievement> Achievements = new Dictionary<string, Achievement>();
		public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, ulong> EventCounts = new Dictionary<string, ulong>();

		static PlayGamesPlatform _instance;
		static PlayGamesPlatform()
		{
			PluginHost.OnReset(() =>
			{
				PlayerId = "local_player"; PlayerName = "Player"; SignInSucceeds = true;
				Achievements.Clear(); Scores.Clear(); EventCounts.Clear();
				if (_instance != null && Social.Active == _instance) Social.Active = null;
				_instance = null;
			});
		}

		public static bool DebugLogEnabled { get { return OurUtils.Logger.DebugLogEnabled; } set { OurUtils.Logger.DebugLogEnabled = value; } }
		public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }
		/// <summary>
		/// The configuration is ignored, so saved games work whether or not EnableSavedGames was
		/// called.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

		public ISavedGameClient SavedGame { get { return new SavedGameClient(this); } }
		public EventsClient Events { get { return new EventsClient(); } }

		bool _signedIn;
		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return _signedIn; } }

		public void Authenticate(Action<bool> callback)
		{
			OurUtils.Logger.d("Authenticate " + PlayerId);
			// No sign-in UI is shown; the answer is the SignInSucceeds setting, given on the next
			// frame.
			PluginHost.Post(() => { _signedIn = SignInSucceeds; callback?.Invoke(_signedIn); });
		}
		public void SignOut() { _signedIn = false; }
		public string GetUserDisplayName() { return _signedIn ? PlayerName : string.Empty; }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			// Only 100 or more has an effect here, whereas the plugin also reveals a hidden
			// achievement at 0 and turns other values into steps for incremental ones.
			if (_signedIn && progress >= 100) Get(achievementID).IsUnlocked = true;
			Answer(callback);
		}
		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			// An unknown id is added here instead of failing, and one with TotalSteps 0 never
			// unlocks.
			if (_signedIn) { var a = Get(achievementID); a.CurrentSteps += steps; a.IsUnlocked |= a.TotalSteps > 0 && a.CurrentSteps >= a.TotalSteps; }
			Answer(callback);
		}
		public Achievement GetAchievement(string achievementID) { Achievement a; return _signedIn && Achievements.TryGetValue(achievementID, out a) ? a : null; }
		public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
		{
			var all = Achievements.Values.Select(a => (IAchievementDescription)a).ToArray();
			PluginHost.Post(() => callback(all));
		}
		static Achievement Get(string id)
		{
			Achievement a;
			if (!Achievements.TryGetValue(id, out a)) Achievements[id] = a = new Achievement { Id = id, Name = id };
			return a;
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			// Only a higher score replaces the best, even for boards that Play Games ranks lowest
			// first.
			if (_signedIn && (!Scores.TryGetValue(board, out best) || score > best)) Scores[board] = score;
			Answer(callback);
		}
		// Only the local player's score is known, so every start and collection shows that one row.
		public void LoadScores(string leaderboardId, object start, int rowCount, object collection, object timeSpan, Action<LeaderboardScoreData> callback)
		{
			long best;
			var rows = _signedIn && rowCount > 0 && Scores.TryGetValue(leaderboardId, out best) ? new[] { new PlayGamesScore { userID = PlayerId, value = best, rank = 1 } } : new PlayGamesScore[0];
			PluginHost.Post(() => callback(new LeaderboardScoreData { Scores = rows }));
		}
		public void LoadUsers(string[] userIds, Action<PlayGamesUserProfile[]> callback)
		{
			// Ids other than the local player's give no profile, so the array can be shorter than
			// userIds.
			var users = userIds.Where(id => _signedIn && id == PlayerId).Select(id => new PlayGamesUserProfile { userName = PlayerName }).ToArray();
			PluginHost.Post(() => callback(users));
		}

		public void ShowAchievementsUI() { OurUtils.Logger.d("ShowAchievementsUI"); }
		public void ShowLeaderboardUI() { OurUtils.Logger.d("ShowLeaderboardUI"); }

		void Answer(Action<bool> callback) { bool ok = _signedIn; if (callback != null) PluginHost.Post(() => callback(ok)); }
	}

	// Events (src's IEventsClient is the project's own interface; this client has the member it calls).
	public class EventsClient
	{
		public void IncrementEvent(string eventId, uint stepsToIncrement)
		{
			ulong n;
			PlayGamesPlatform.EventCounts.TryGetValue(eventId, out n);
			PlayGamesPlatform.EventCounts[eventId] = n + stepsToIncrement;
		}
	}

	public class PlayGamesScore { public string userID; public long value; public int rank; }
	public class PlayGamesUserProfile { public string userName; public Texture2D image; }
}

namespace GooglePlayGames.OurUtils
{
	public static class Logger
	{
		public static bool DebugLogEnabled;
		public static void d(string msg) { if (DebugLogEnabled) Debug.Log("[Play Games Plugin] " + msg); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			readonly PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration();
			public Builder EnableSavedGames() { return this; }
			public PlayGamesClientConfiguration Build() { return _config; }
		}
	}

	public class Achievement : IAchievementDescription
	{
		public string Id, Name;
		public bool IsUnlocked;
		public int CurrentSteps, TotalSteps;
		string IAchievementDescription.id { get { return Id; } }
		string IAchievementDescription.title { get { return Name; } }
		// No art and no points are configured for the local player's achievements.
		Texture2D IAchievementDescription.image { get { return null; } }
		int IAchievementDescription.points { get { return 0; } }
	}

	public class LeaderboardScoreData
	{
		public PlayGamesScore[] Scores;
	}
}
