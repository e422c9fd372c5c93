using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

/// <summary>
/// No event members yet; Handler.Events returns this empty object.
/// </summary>
public class GooglePlayServicesEvents
{


}
