/// <summary>
/// The item's message that runs a reaction: None is the select (a tap), the paired ones run
/// forward on the first message and back on the second.
/// </summary>
public enum ReactionTrigger
{
	None,
	SelectUnselect,
	UnSelect,
	Show,
	Hide,
	ShowHide,
	Highlight,
	UnHighlight,
	HighlightUnHighlight,
	Available,
	Unavailable,
	AvailableUnavailable,
	OnClickUntilHide
}
