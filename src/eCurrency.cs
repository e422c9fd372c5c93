/// <summary>
/// Currency kinds: two coin types at 0 and 1, then IapCash at 2.
/// </summary>
public enum eCurrency
{
	coin1,
	coin2,
	IapCash
}
