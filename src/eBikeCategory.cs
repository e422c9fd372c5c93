/// <summary>
/// Bike tiers in declaration order, from initial at 0 through gold at 3.
/// </summary>
public enum eBikeCategory
{
	initial,
	bronze,
	silver,
	gold
}
