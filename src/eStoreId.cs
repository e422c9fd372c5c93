/// <summary>
/// Store item ids numbered from 0. NoStoreId sits mid-list at 13, and IapDriver1 through
/// IapDriverAstronaut follow at 14 to 18.
/// </summary>
public enum eStoreId
{
    PackRewarded,
    PackCoins1,
    PackCoins2,
    PackCoins3,
    PackCoins4,
    StarterPack1,
    StarterPack2,
    RemoveAds,
    Revives,
    MultiplicadorCoins,
    IapMoto1,
    IapMoto2,
    IapMoto3,
    NoStoreId,
    IapDriver1,
    IapDriver2,
    CustomPack1,
    IapMotoVitpilen,
    IapDriverAstronaut
}
