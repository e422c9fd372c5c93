/// <summary>
/// Game states; play is 0 and so is the default value.
/// </summary>
public enum eGameState
{
	play,
	end,
	pause,
	countdown,
	showrevive
}
