using GooglePlayGames;
using GooglePlayGames.BasicApi.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.Events {
  /// <summary>
  /// Numbering starts at 1, so default(EventVisibility), which is 0, matches no member.
  /// </summary>
  public enum EventVisibility {
    // an event is not revealed to the user
    Hidden = 1,
    // an event is revealed to the user
    Revealed = 2
  }
}
