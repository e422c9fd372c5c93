/// <summary>
/// Input schemes: Tilt is 0, which is the default, and Buttons is 1.
/// </summary>
public enum eControls
{
	Tilt,
	Buttons
}
