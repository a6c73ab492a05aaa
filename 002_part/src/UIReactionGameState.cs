/*
 * Sets the shared PuppetMaster.gameState to state while this reaction is active, then puts back
 * whatever value it replaced.
 */
using DG.Tweening;

public class UIReactionGameState : UIReaction
{
	private GameState previousState;
	public GameState state;
	protected override void Awake()
	{
		interrupt=false;
		base.Awake();
	}
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		// Tween-fetch calls leave the state untouched.
		if(onlyFetchTweens)
		{
			return;
		}
		previousState = PuppetMaster.gameState;
		PuppetMaster.gameState = state;
	}
	protected override void OnUnCalled(bool instant)
	{
		PuppetMaster.gameState = previousState;
	}
}
