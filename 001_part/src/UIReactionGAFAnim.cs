/*
 * Finds the MovieClip on this object or a parent, before the base UIReaction Awake runs.
 */
using UnityEngine;

public class UIReactionGAFAnim : UIReaction {
	
	MovieClip mc;

	protected override void Awake ()
	{
		mc = GetComponentInParent<MovieClip>();
		base.Awake();
	}
}
