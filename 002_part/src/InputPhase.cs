/// <summary>
/// When Inputs calls a registered action: on the press, while held, on the release, held with
/// repeat cooldowns, or each frame (continuous) or on repeat for a stick.
/// </summary>
public enum InputPhase
{
	ButtonDown,
	Button,
	ButtonUp,
	ButtonRepeat,
	AxisContinuous,
	AxisRepeat
}
