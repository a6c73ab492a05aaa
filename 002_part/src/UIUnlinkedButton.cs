/// <summary>
/// A UIButton whose empty overrides skip all inherited Awake2 and OnDestroy work, including
/// UI.RemoveItem and pack cleanup.
/// </summary>
public class UIUnlinkedButton : UIButton
{
	protected override void Awake2()
	{
	}

	protected override void OnDestroy()
	{
	}
}
