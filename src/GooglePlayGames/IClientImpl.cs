/*
 * Internal platform contract. Popup gravity and player stats act on a native client pointer, and
 * the stats come back through a status callback. It also builds a configuration from client
 * settings and a token client from a reset flag.
 */
using System;
using GooglePlayGames.Native;

namespace GooglePlayGames
{
    internal interface IClientImpl {
      void SetGravityForPopups (System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
      GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration (GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);
      TokenClient CreateTokenClient (bool reset);
      void GetPlayerStats (System.IntPtr apiClientPtr, System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
    }
}
