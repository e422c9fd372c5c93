/*
 * Internal callback type that reports a progress value for an id and signals the outcome through a
 * bool callback.
 */
using System;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.Native;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
