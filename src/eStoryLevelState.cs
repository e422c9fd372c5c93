/// <summary>
/// Story level states: disabled is 0, available is 1 and finished is 2.
/// </summary>
public enum eStoryLevelState
{
  disabled,
  available,
  finished
}
