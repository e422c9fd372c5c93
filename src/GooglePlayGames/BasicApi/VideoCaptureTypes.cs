/*
 * Unknown is -1 in each enum. The remaining values count on from there: SD is 0 up to FullHD at 3,
 * File is 0 and Stream 1, and the overlay states run from Shown at 1 to Dismissed at 4.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    public enum VideoQualityLevel
    {
        Unknown = -1, SD, HD, XHD, FullHD
    }

    public enum VideoCaptureMode
    {
        Unknown = -1, File, Stream
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureOverlayState
    {
        Unknown = -1, Shown = 1, Started, Stopped, Dismissed
    }
}
