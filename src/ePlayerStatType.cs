/// <summary>
/// Player categories with uncategorized at 0 as the default.
/// </summary>
public enum ePlayerStatType
{
  uncategorized,
  noSpender,
  lowNPSpenders,
  highNPSpenders,
  churner
}
