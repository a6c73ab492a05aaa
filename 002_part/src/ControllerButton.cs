/// <summary>
/// Controller buttons by joystick button number (Inputs adds 330 + 20 per player); the mouse
/// buttons carry their KeyCode values (Mouse0, Mouse1), the first being the touch too.
/// </summary>
public enum ControllerButton
{
	A = 0,
	LB = 4,
	RB = 5,
	MOUSE = 323,
	MOUSE2 = 324
}
