/*
 * Declares an invitation callback delegate and two enums whose members have fixed explicit values,
 * so reordering them changes no numbers.
 */
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

    public enum DataSource
    {
        ReadCacheOrNetwork = 0, ReadNetworkOnly = 1
    }

    public enum Gravity
    {
        TOP = 48,BOTTOM = 80,LEFT = 3, RIGHT = 5, CENTER_HORIZONTAL = 1
    }
}
