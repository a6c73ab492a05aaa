/*
 * Receives the ReactionFinished and Interrupted messages that UIReaction sends and runs the
 * pending onFinishCallback once.
 */
using System;
using UnityEngine;

public class UIReacting : UIItem
{
	protected Action onFinishCallback;

	protected bool interrupted;

	private void ReactionFinished()
	{
		if (onFinishCallback != null)
		{
			// Cleared before the call, so a callback that sets a new one keeps it.
			Action callback = onFinishCallback;
			onFinishCallback = null;
			callback();
		}
	}

	private void Interrupted()
	{
		interrupted = true;
	}
}
