/*
 * Plays the named clip on each call, without calling the base OnCalled.
 */
using UnityEngine;

public class UIReactionSound : UIReaction
{
	
	public string sound;
	
	protected override void OnCalled(bool instant, bool onlyFetchTweens=false)
	{
		AudioController.Play(sound);
	}


	
}
