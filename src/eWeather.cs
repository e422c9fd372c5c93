/// <summary>
/// Weather kinds; cleared is 0 and so is the default.
/// </summary>
public enum eWeather
{
	cleared,
	storm,
	fog,
	snow
}
