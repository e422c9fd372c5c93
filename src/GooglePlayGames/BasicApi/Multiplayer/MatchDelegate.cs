/*
 * Declares the callback type that receives a turn-based match along with a flag saying whether to
 * launch it automatically.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate (TurnBasedMatch match, bool shouldAutoLaunch);
}
