
/// <summary>
/// Holds the current mode as two enum values plus inactive and story flags, and derives four mode
/// checks from them. Each check is false while StoryMode is set, and Quickmatch and Training also
/// need Game to be Race.
/// </summary>
public struct SGameMode
{
    public bool Inactive;

    public bool StoryMode;

    public eGameMode Game;

    public eRaceMode Race;

    public bool Quickmatch
    {
        get
        {
            return this.Game == eGameMode.Race && this.Race == eRaceMode.Quickmatch && !this.StoryMode;
        }
    }

    public bool Training
    {
        get
        {
            return this.Game == eGameMode.Race && this.Race == eRaceMode.RaceIA && !this.StoryMode;
        }
    }

    public bool EndlessOneWay
    {
        get
        {
            return this.Game == eGameMode.OneWay && !this.StoryMode;
        }
    }

    public bool EndlessTwoWay
    {
        get
        {
            return this.Game == eGameMode.TwoWay && !this.StoryMode;
        }
    }
}
