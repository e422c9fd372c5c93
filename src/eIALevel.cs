/// <summary>
/// Difficulty levels from Easy at 0 through Extreme at 3.
/// </summary>
public enum eIALevel
{
	Easy,
	Normal,
	Hard,
    Extreme
}
