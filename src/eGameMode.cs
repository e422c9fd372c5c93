/// <summary>
/// Game modes: OneWay is 0, TwoWay is 1 and Race is 2.
/// </summary>
public enum eGameMode {
  OneWay,
  TwoWay,
  Race
}
