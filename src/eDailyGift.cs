/// <summary>
/// Five daily gift slots, from day1 at 0 through day5 at 4.
/// </summary>
public enum eDailyGift
{
	day1,
	day2,
	day3,
	day4,
	day5
}
