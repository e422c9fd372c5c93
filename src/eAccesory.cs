/// <summary>
/// Accessory kinds numbered 0 to 4 in order; Speed is the default zero value.
/// </summary>
public enum eAccesory
{
	Speed,
	Handling,
	Brake,
	Paint,
	Nitro
}
