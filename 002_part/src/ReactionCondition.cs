/// <summary>
/// Whether a reaction runs only on instant calls, only on animated ones, or on both (None).
/// </summary>
public enum ReactionCondition
{
	None,
	Instant,
	NonInstant
}
