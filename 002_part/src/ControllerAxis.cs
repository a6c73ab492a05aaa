/// <summary>
/// Controller axes by their number in the input manager ("Joy1 Axis 4"); kept below 1000 for
/// Inputs' name cache.
/// </summary>
public enum ControllerAxis
{
	LX = 1,
	LY = 2,
	RX = 4,
	RY = 5,
	DX = 6,
	DY = 7,
	LT = 9,
	RT = 10
}
