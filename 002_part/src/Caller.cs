using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named message hub; listeners are Signals kept per name and called newest first.
/// </summary>
public class Caller
{
	private Dictionary<string, List<Signal>> fakeEvents = new Dictionary<string, List<Signal>>();

	private static Caller _instance;

	private Delegate actionToFind;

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
		List<Signal> value;
		if (!fakeEvents.TryGetValue(toListen, out value))
		{
			// Listening twice with the same delegate adds two entries; each CancelListen removes
			// only one.
			value = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		value.Add(signal);
		return signal;
	}

	public Signal ListenEcho(string toListen, Func<bool> action)
	{
		List<Signal> value;
		if (!fakeEvents.TryGetValue(toListen, out value))
		{
			value = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		value.Add(signal);
		return signal;
	}

	public Signal ListenEcho<T>(string toListen, Func<T> action)
	{
		List<Signal> value;
		if (!fakeEvents.TryGetValue(toListen, out value))
		{
			value = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		value.Add(signal);
		return signal;
	}

	public Signal Listen<T>(string toListen, Action<T> action)
	{
		List<Signal> value;
		if (!fakeEvents.TryGetValue(toListen, out value))
		{
			value = (fakeEvents[toListen] = new List<Signal>());
		}
		Signal signal = Signal.New(action, toListen);
		value.Add(signal);
		return signal;
	}

	public void CancelListen<T>(string toListen, Action<T> action)
	{
		List<Signal> value;
		if (fakeEvents.TryGetValue(toListen, out value))
		{
			// The shared field feeds FindWithAction, so searches are not reentrant.
			actionToFind = action;
			Signal signal = value.Find(FindWithAction);
			if (signal != null)
			{
				// Cancelling only nulls the delegate; the entry is pooled and removed on the next
				// Call or Echo of that name, making cancellation during a call safe.
				signal.act = null;
			}
		}
	}

	public void CancelListen(string toListen, Action action)
	{
		List<Signal> value;
		if (fakeEvents.TryGetValue(toListen, out value))
		{
			actionToFind = action;
			Signal signal = value.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	private bool FindWithAction(Signal obj)
	{
		return obj.act == actionToFind;
	}

	public void CancelListen(string toListen)
	{
		fakeEvents.Remove(toListen);
	}

	public void CancelListenEcho(string toListen, Func<bool> action)
	{
		List<Signal> value;
		if (fakeEvents.TryGetValue(toListen, out value))
		{
			actionToFind = action;
			Signal signal = value.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	public void CancelListenEcho<T>(string toListen, Func<T> action)
	{
		List<Signal> value;
		if (fakeEvents.TryGetValue(toListen, out value))
		{
			actionToFind = action;
			Signal signal = value.Find(FindWithAction);
			if (signal != null)
			{
				signal.act = null;
			}
		}
	}

	public void Call(string signal)
	{
		List<Signal> value;
		if (!fakeEvents.TryGetValue(signal, out value))
		{
			return;
		}
		// Iterating backwards lets entries be removed mid-loop without skipping others.
		for (int num = value.Count; num-- > 0; num = num)
		{
			Signal signal2 = value[num];
			if (signal2.act == null)
			{
				signal2.StackMe();
				value.RemoveAt(num);
			}
			else
			{
				(signal2.act as Action)();
			}
		}
	}

	public void Call<T>(string signal, T param)
	{
		List<Signal> value;
		if (!fakeEvents.TryGetValue(signal, out value))
		{
			return;
		}
		for (int num = value.Count; num-- > 0; num = num)
		{
			Signal signal2 = value[num];
			if (signal2.act == null)
			{
				signal2.StackMe();
				value.RemoveAt(num);
			}
			else
			{
				(signal2.act as Action<T>)(param);
			}
		}
	}

	/// <summary>
	/// Stops at the first listener returning true; listeners after it are not asked.
	/// </summary>
	public bool Echo(string signal)
	{
		List<Signal> value;
		if (fakeEvents.TryGetValue(signal, out value))
		{
			for (int num = value.Count; num-- > 0; num = num)
			{
				Signal signal2 = value[num];
				if (signal2.act == null)
				{
					signal2.StackMe();
					value.RemoveAt(num);
				}
				else if ((signal2.act as Func<bool>)())
				{
					return true;
				}
			}
		}
		return false;
	}

	public T[] Echo<T>(string signal)
	{
		List<T> list = new List<T>();
		List<Signal> value;
		if (fakeEvents.TryGetValue(signal, out value))
		{
			for (int num = value.Count; num-- > 0; num = num)
			{
				Signal signal2 = value[num];
				if (signal2.act == null)
				{
					signal2.StackMe();
					value.RemoveAt(num);
				}
				else
				{
					T val = (signal2.act as Func<T>)();
					// Null results are dropped, so the array may be shorter than the listener
					// count.
					if ((object)val != null)
					{
						list.Add(val);
					}
				}
			}
		}
		return list.ToArray();
	}

	public void Destroy()
	{
		fakeEvents.Clear();
	}
}
