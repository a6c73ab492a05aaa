using System;
using System.Collections.Generic;
using GAF.Core;
using UnityEngine;

/// <summary>
/// A GAF clip as the game drives it: play, stop, its named sequences, listeners for the named
/// events its frames carry, and the sounds its frames play (an event "sound:ID" plays the sound
/// ID unless sounds are off).
/// </summary>
public class MovieClip : MonoBehaviour
{
	private const string SoundEvent = "sound:";

	public GAFMovieClip clip;

	/// <summary>
	/// While set, the clip's frames play no sound.
	/// </summary>
	public bool dontDoSounds;

	/// <summary>
	/// The sound the clip's frames played last.
	/// </summary>
	public AudioObject lastSound;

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

	/// <summary>
	/// Goes to the named sequence and plays it; unless playImmediately, a stopped clip stays
	/// stopped there.
	/// </summary>
	public void gotoAndPlay(string sequence, bool playImmediately = true)
	{
		clip.setSequence(sequence, playImmediately);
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
		if (frameEvent.StartsWith(SoundEvent))
		{
			if (!dontDoSounds)
			{
				lastSound = AudioController.Play(frameEvent.Substring(SoundEvent.Length));
			}
			return;
		}
		Action action;
		if (listeners.TryGetValue(frameEvent, out action) && action != null)
		{
			action();
		}
	}
}
