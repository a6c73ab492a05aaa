/// <summary>
/// Which of PuppetMaster's passes runs an action: Update, FixedUpdate or LateUpdate. None is the
/// time between passes.
/// </summary>
public enum UpdatePhase
{
	Update,
	Fixed,
	Late,
	None
}
