/// <summary>
/// Challenge states numbered 0 to 4, listed from invite through finished.
/// </summary>
public enum eChallegeState
{
	invite,
	send,
	sent,
	play,
	finished
}
