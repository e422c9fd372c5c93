using UnityEngine;
using VELMENIX.ChallangeMatchmaking.Model;

/// <summary>
/// One finished challenge of the history list. player1 is the side that sent the challenge and
/// player2 the side that played it; both are created with the row, ready to be filled.
/// </summary>
public class ChallengeHistorialData
{
    public Challenge challenge;

    public ChallengeHistorialPlayer player1 = new ChallengeHistorialPlayer();
    public ChallengeHistorialPlayer player2 = new ChallengeHistorialPlayer();

    public string oponentBxId;
    public string oponentName;
    public bool oponentwin;

    // Claim shows while a won challenge is unacknowledged; share once it is.
    public bool claim;
    public bool share;
}

/// <summary>
/// One side of a finished challenge: the race time (0 when abandoned), the bike and the pictures
/// shown for it.
/// </summary>
public class ChallengeHistorialPlayer
{
    public string BxId;
    public string Name;
    public float Time;
    public eBike Biketype;
    public Sprite AvatarSprite;
    public Sprite BikeSprite;
}
