/// <summary>
/// A control read as a direction: a stick, the d-pad, or a pair of shoulder buttons or triggers.
/// </summary>
public enum AxisedControl
{
	LeftStick,
	RightStick,
	ShoulderButtons,
	Triggers,
	DPad
}
