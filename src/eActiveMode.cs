/// <summary>
/// Mode filter in which all_modes is 0 and so is the default value.
/// </summary>
public enum eActiveMode
{
  all_modes,
  solo_singleplayer,
  solo_multiplayer
}
