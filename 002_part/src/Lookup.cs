/*
 * Wraps System.WeakReference in a typed form and adds dictionaries whose indexer returns null for
 * a missing key instead of throwing. Index goes further: reading a missing key creates, stores and
 * reports a new value through Getting, and writes or Changed calls report the old and new values
 * through Setting.
 */
using System;
using System.Collections.Generic;

public class WeakReference <T> where T : class
{
	System.WeakReference r;
	public T Target {
		get {
			if (!r.IsAlive)
				return null;
			return (T)r.Target;
		}
		set {
			r = new System.WeakReference (value);
		}
	}

	public static implicit operator T (WeakReference<T> re)
	{
		return (re.Target);
	}

	public static implicit operator WeakReference<T> (T value)
	{
		return new WeakReference<T>{ Target = value };
	}

}

public class Lookup<TK,TR>:Dictionary<TK,TR> where TR : class
{
	/// <summary>
	/// Because this indexer is declared new, the null-on-miss read holds only through a Lookup or
	/// Index reference; through a Dictionary reference the base indexer still throws.
	/// </summary>
	public virtual new TR this [TK index] {
		get {
			if (this.ContainsKey (index)) {
				return base [index];
			} else {
				return null;
			}
		} set {
			base [index] = value;
		}
	}

	public T Get<T> (TK index) where T : class
	{
		return this [index] as T;
	}
}


public class Index<TK,TR>:Lookup<TK,TR> , IChanged where TR : class , new()
{
	public override TR this [TK index] {
		get {
			if (this.ContainsKey (index)) {
				return base [index];
			} else {
				var r = new TR ();
				base [index] = r;
				Getting (index, r);
				return r;
			}
		}
		set {
			if (Setting != null) {
				TR before = null;
				if (base.ContainsKey (index))
					before = base [index];
				Setting (index, before, value);
			}
			base [index] = value;
		}
	}

	public event Action<TK,TR,TR> Setting;
	/// <summary>
	/// Starting with an empty handler lets the getter raise Getting without a null check.
	/// </summary>
	public event Action<TK,TR> Getting = delegate(TK a, TR b) {
		
	};

	public void Changed(object index)
	{
		if (Setting != null) {
			TR before = null;
			if (base.ContainsKey ((TK)index))
				before = base [(TK)index];
			// The same value is passed as old and new to signal an in-place change; a missing key
			// reports null twice.
			Setting ((TK)index, before, before); 
		}
	}
		

}
