using System;
using System.Collections.Generic;
using GAF.Core;
using UnityEngine;

/// <summary>
/// A GAF clip as the game drives it: play, stop, and listeners for the named events its frames
/// carry.
/// </summary>
public class MovieClip : MonoBehaviour
{
	public GAFMovieClip clip;

	private Dictionary<string, Action> listeners = new Dictionary<string, Action>();

	private void Awake()
	{
		if (clip == null)
		{
			clip = GetComponentInChildren<GAFMovieClip>();
		}
		clip.on_frame_event += OnFrameEvent;
	}

	public void Listen(string frameEvent, Action action)
	{
		Action current;
		listeners.TryGetValue(frameEvent, out current);
		listeners[frameEvent] = current + action;
	}

	public void Play()
	{
		clip.play();
	}

	public void Stop()
	{
		clip.stop();
	}

	/// <summary>Plays the clip's sequence from its start, looping or once.</summary>
	public void gotoAndPlay(string sequence, bool loop = true)
	{
		clip.setAnimationWrapMode(loop ? GAFInternal.Core.GAFWrapMode.Loop : GAFInternal.Core.GAFWrapMode.Once);
		clip.gotoAndPlay(0u);
	}

	public uint currentFrame
	{
		get { return clip.getCurrentFrameNumber(); }
	}

	public void gotoAndPlay(uint frame)
	{
		clip.gotoAndPlay(frame);
	}

	private void OnFrameEvent(IGAFMovieClip from, string frameEvent)
	{
		Action action;
		if (listeners.TryGetValue(frameEvent, out action) && action != null)
		{
			action();
		}
	}
}
