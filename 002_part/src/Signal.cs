using System.Collections.Generic;

public class Signal {
	public System.Delegate act; // the listening function
	public string listen; // the tag to listen to

	/// <summary>
	/// Records are reused from a shared stack. A popped record keeps its old fields until they are
	/// set here.
	/// </summary>
	public static Signal New (System.Delegate act, string listen) {
		Signal ss;
		if (cache.Count > 0) {
			ss = cache.Pop ();
		} else {
			ss = new Signal ();
		}
		ss.act = act;
		ss.listen = listen;
		return ss;
	}

	/// <summary>
	/// The record can still be handed out again while the caller holds a reference to it.
	/// </summary>
	public void StackMe () {
		cache.Push (this);
	}

	public void Disable () { // if the object is getting destroyed it'll not call the delegate 
		this.act = null;
	}

	private static Stack<Signal> cache = new Stack<Signal> ();
}
