/*
 * Defines three leaderboard enums with explicit values that start at 1. A default zero value of
 * any of them therefore matches no named member.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart {
        TopScores = 1, PlayerCentered = 2
    }

    public enum LeaderboardTimeSpan {
        Daily = 1, Weekly = 2, AllTime = 3
    }

    public enum LeaderboardCollection {
        Public = 1, Social = 2
    }
}
