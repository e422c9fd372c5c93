/// <summary>
/// Values passed to the Bridadex plugin through BxWrapper.
/// </summary>
public class BxInterface
{
    /// <summary>
    /// Banner positions as the int BxWrapper.SetBannerPosition takes.
    /// </summary>
    public static class BannerPosition
    {
        public const int BOTTOM = 1;
    }
}
