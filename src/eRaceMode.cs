/// <summary>
/// Race modes: RaceIA is 0, Quickmatch is 1 and RaceFBChallenge is 2.
/// </summary>
public enum eRaceMode
{
	RaceIA,
	Quickmatch,
	RaceFBChallenge
}
