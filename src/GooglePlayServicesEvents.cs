using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;

/// <summary>
/// Play Games events; Handler.Events returns this object.
/// </summary>
public class GooglePlayServicesEvents
{
	/// <summary>
	/// Dropped when no user is signed in, like the achievement reports.
	/// </summary>
	public void IncrementEvent(string eventId, int steps)
	{
		if (Social.Active.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.Events.IncrementEvent(eventId, (uint)steps);
		}
	}

}
