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
	/// Moves the local quests that count this event; Play Games gets it only when a user is signed in,
	/// like the achievement reports.
	/// </summary>
	public void IncrementEvent(string eventId, int steps)
	{
		BxQuestManager.Instance.IncrementEvent(eventId, steps);
		if (Social.Active.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.Events.IncrementEvent(eventId, (uint)steps);
		}
	}

}
