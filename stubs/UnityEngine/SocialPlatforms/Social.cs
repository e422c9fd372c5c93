// Stands in for the Unity engine: UnityEngine.Social and UnityEngine.SocialPlatforms interfaces (the platform is whatever Social.Active is set to).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	public interface IAchievementDescription
	{
		string id { get; }
		string title { get; }
		Texture2D image { get; }
		int points { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine
{
	public static class Social
	{
		// Until a platform is activated: a local one whose user is not signed in and whose reports fail.
		sealed class Local : ISocialPlatform, ILocalUser
		{
			public bool authenticated { get { return false; } }
			public ILocalUser localUser { get { return this; } }
			public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
			public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
			public void ShowAchievementsUI() { }
			public void ShowLeaderboardUI() { }
		}

		static ISocialPlatform _active;
		static Social() { Host.Resetting += () => _active = null; }
		public static ISocialPlatform Active { get { return _active ?? (_active = new Local()); } set { _active = value; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
