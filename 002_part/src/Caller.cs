/*
 * Keeps a single string-keyed event registry: Listen and ListenEcho wrap a delegate in a Signal
 * and store it in a per-name list, and Call and Echo invoke that list. Cancelling one listener
 * only sets its Signal's act to null. The next Call or Echo on that name removes the nulled entry
 * and passes it to StackMe, so removal waits for a dispatch. Echo collects return values: the bool
 * form stops at the first true, and the generic form gathers non-null answers. Every dispatch
 * walks the list from last to first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Caller
{
	/// <summary>
	/// Listeners per event name in registration order; an entry with a null act is cancelled and
	/// waits for the next dispatch on that name to remove it.
	/// </summary>
	private Dictionary<string, List<Signal>> fakeEvents = new Dictionary<string, List<Signal>>();

	private static Caller _instance;

	/// <summary>
	/// Scratch slot for FindWithAction, because List.Find takes only a predicate; each CancelListen
	/// variant sets it right before calling Find.
	/// </summary>
	private Delegate actionToFind;

	/// <summary>
	/// Created on first access; Destroy clears the listeners but keeps this instance.
	/// </summary>
	public static Caller instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Caller();
			}
			return _instance;
		}
	}

	public Signal Listen(string toListen, Action action)
	{
		List<Signal> signals;
		// The list is created the first time a name is used; registering the same delegate twice
		// stores two Signals, so it fires twice.
		if (!fakeEvents.TryGetValue(toListen, out signals))
		{
			signals = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		signals.Add(signal);
		return signal;
	}

	public Signal ListenEcho(string toListen, Func<bool> action)
	{
		List<Signal> signals;
		if (!fakeEvents.TryGetValue(toListen, out signals))
		{
			signals = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		signals.Add(signal);
		return signal;
	}

	public Signal ListenEcho<T>(string toListen, Func<T> action)
	{
		List<Signal> signals;
		if (!fakeEvents.TryGetValue(toListen, out signals))
		{
			signals = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		signals.Add(signal);
		return signal;
	}

	public Signal Listen<T>(string toListen, Action<T> action)
	{
		List<Signal> signals;
		if (!fakeEvents.TryGetValue(toListen, out signals))
		{
			signals = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		signals.Add(signal);
		return signal;
	}

	/// <summary>
	/// Only the first Signal whose act matches is cancelled, so a delegate registered twice needs
	/// two cancels.
	/// </summary>
	public void CancelListen<T>(string toListen, Action<T> action)
	{
		List<Signal> signals;
		if (fakeEvents.TryGetValue(toListen, out signals))
		{
			actionToFind = action;
			Signal signal = signals.Find(FindWithAction);
			if (signal != null)
			{
				// The Signal stays in the list until the next Call or Echo on this name removes
				// it.
				signal.act = null;
			}
		}
	}

	public void CancelListen(string toListen, Action action)
	{
		List<Signal> signals;
		if (fakeEvents.TryGetValue(toListen, out signals))
		{
			actionToFind = action;
			Signal signal = signals.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	/// <summary>
	/// Predicate for List.Find; it compares against whatever the calling cancel method stored in
	/// actionToFind.
	/// </summary>
	private bool FindWithAction(Signal signal)
	{
		return signal.act == actionToFind;
	}

	/// <summary>
	/// Drops every listener for the name at once, without passing any of them to StackMe.
	/// </summary>
	public void CancelListen(string toListen)
	{
		fakeEvents.Remove(toListen);
	}

	public void CancelListenEcho(string toListen, Func<bool> action)
	{
		List<Signal> signals;
		if (fakeEvents.TryGetValue(toListen, out signals))
		{
			actionToFind = action;
			Signal signal = signals.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	public void CancelListenEcho<T>(string toListen, Func<T> action)
	{
		List<Signal> signals;
		if (fakeEvents.TryGetValue(toListen, out signals))
		{
			actionToFind = action;
			Signal signal = signals.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	public void Call(string signal)
	{
		List<Signal> signals;
		if (!fakeEvents.TryGetValue(signal, out signals))
		{
			return;
		}
		// Walking from the end lets RemoveAt(i) run without shifting entries not yet visited;
		// listeners [A, B, C] run as C, B, A.
		for (int i = signals.Count; i-- > 0;)
		{
			Signal listener = signals[i];
			if (listener.act == null)
			{
				listener.StackMe();
				signals.RemoveAt(i);
			}
			else
			{
				(listener.act as Action)();
			}
		}
	}

	/// <summary>
	/// Listeners on this name must have been registered as Action&lt;T&gt; with the same T;
	/// otherwise the as-cast gives null.
	/// </summary>
	public void Call<T>(string signal, T param)
	{
		List<Signal> signals;
		if (!fakeEvents.TryGetValue(signal, out signals))
		{
			return;
		}
		for (int i = signals.Count; i-- > 0;)
		{
			Signal listener = signals[i];
			if (listener.act == null)
			{
				listener.StackMe();
				signals.RemoveAt(i);
			}
			else
			{
				(listener.act as Action<T>)(param);
			}
		}
	}

	/// <summary>
	/// Returns at the first listener answering true, so earlier-registered listeners are not asked;
	/// returns false for an unknown name, an empty list or all false.
	/// </summary>
	public bool Echo(string signal)
	{
		List<Signal> signals;
		if (fakeEvents.TryGetValue(signal, out signals))
		{
			for (int i = signals.Count; i-- > 0;)
			{
				Signal listener = signals[i];
				if (listener.act == null)
				{
					listener.StackMe();
					signals.RemoveAt(i);
				}
				else if ((listener.act as Func<bool>)())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Answers arrive in reverse registration order; for a value-type T the null check excludes
	/// nothing, so default values such as 0 are kept.
	/// </summary>
	public T[] Echo<T>(string signal)
	{
		List<T> answers = new List<T>();
		List<Signal> signals;
		if (fakeEvents.TryGetValue(signal, out signals))
		{
			for (int i = signals.Count; i-- > 0;)
			{
				Signal listener = signals[i];
				if (listener.act == null)
				{
					listener.StackMe();
					signals.RemoveAt(i);
				}
				else
				{
					T answer = (listener.act as Func<T>)();
					if (answer != null)
					{
						answers.Add(answer);
					}
				}
			}
		}
		return answers.ToArray();
	}

	public void Destroy()
	{
		fakeEvents.Clear();
	}
}
