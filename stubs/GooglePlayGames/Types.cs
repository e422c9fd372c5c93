// Stands in for the Google Play Games plugin: the types the project's own fragments of it (src/GooglePlayGames, src/Com) and its quest screens name.
using System;

namespace GooglePlayGames
{
	/// <summary>
	/// These are mostly empty shells: only the quest enums and the IQuest and IQuestMilestone
	/// interfaces declare members, and no type in this file implements those interfaces.
	/// </summary>
	public interface TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { }
	public enum ResponseStatus { }
	public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails { }
}

namespace GooglePlayGames.BasicApi.Quests
{
	public enum QuestState { Upcoming, Open, Accepted, Completed, Expired, Failed }
	public enum MilestoneState { CompletedNotClaimed, Claimed }

	public interface IQuest
	{
		string IconUrl { get; }
		DateTime ExpirationTime { get; }
		IQuestMilestone Milestone { get; }
		QuestState State { get; }
	}

	public interface IQuestMilestone
	{
		ulong CurrentCount { get; }
		ulong TargetCount { get; }
		byte[] CompletionRewardData { get; }
		MilestoneState State { get; }
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
	public class GoogleApiClient { }
	public class PendingResult<R> { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats { }
	public class Stats_LoadPlayerStatsResultObject { }
}
