using UnityEngine;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking.Model;

/// <summary>
/// One row of the challenges screen: a Facebook friend, a server friend or a random player, with
/// the challenge state the row offers and the win and loss counts against the local player.
/// </summary>
public class ChallengePlayerData
{
    public string fbid;
    public string name;
    public Texture2D avatar;

    // The server player of the row, and its challenge when one is active (null otherwise).
    public Player player;
    public Challenge challenge;
    public eChallegeState state;

    // Bike of the opponent's run, shown on play rows.
    public eBike bike;

    // The local ghost a random player's play row races against.
    public GhostBike ghostbike;

    public int win;
    public int loss;

    public bool isRandomPlayer;
    public bool newBxFriend;
}
