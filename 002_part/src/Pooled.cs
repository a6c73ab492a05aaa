using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pooled : MonoBehaviour {

	/// <summary>
	/// Pools are keyed by resource path or prefab name, and each key holds the inactive instances.
	/// </summary>
	static Dictionary<string, Stack<GameObject>> cache = new Dictionary<string, Stack<GameObject>> ();
	Stack<GameObject> myStack;

	[SerializeField]
	string poolPath; // if inspecting in editor shows the path of the object
	bool pooled; // if pooled checks for inactive components

	Behaviour[] behaviours; // everything pausable inside the object
	Renderer[] renderers; // known issues with lineRenderers and various renderers that don't inherit from Renderer
	Collider[] colliders;
	bool[] behavioursOn, renderersOn, collidersOn; // their base enabled states

	Rigidbody2D rig; // small control

	void Awake () {
		// get all pools and their base values, assume no changes after Awake
		behaviours = GetComponentsInChildren<Behaviour> ();
		renderers = GetComponentsInChildren<Renderer> ();
		colliders = GetComponentsInChildren<Collider> ();
		behavioursOn = System.Array.ConvertAll (behaviours, b => b.enabled);
		renderersOn = System.Array.ConvertAll (renderers, r => r.enabled);
		collidersOn = System.Array.ConvertAll (colliders, c => c.enabled);
		rig = GetComponent<Rigidbody2D> ();
	}

	/// <summary>
	/// Each call makes one new instance and puts it straight into the pool.
	/// </summary>
	public static void preload (string poolPath) {
		GameObject gO = (Instantiate (Resources.Load (poolPath)) as GameObject);
		Pooled p = gO.GetComponent<Pooled> ();

		if (!cache.ContainsKey (poolPath))
			cache [poolPath] = new Stack<GameObject> ();
		
		p.poolPath = poolPath;
		p.Pool ();
	}

	public static void preload (string name, int number, bool forcePreload = false) {
		// Preloading is skipped if the pool key already exists, even when the stack is empty,
		// unless forcePreload is set.
		if (cache.ContainsKey (name) && !forcePreload)
			return;
		while (number-- > 0) {
			preload (name);
		}
	}

	public static GameObject instantiate (string poolPath, Vector3 pos, Stack<GameObject> items = null) {
		GameObject go = null;
		if (items == null) { // if it's unknown whether the player will have an instant item ready for this path
			// A passed stack skips the dictionary lookup. The caller must pass the stack that
			// belongs to this path.
			if (cache.TryGetValue (poolPath, out items)) { // if we had any of this kind before
				if (items.Count > 0) { // if they're any available 
					go = items.Pop ();
				}
			} else { // or just make the stack;
				cache [poolPath] = new Stack<GameObject> ();
			}
		} else {
			if (items.Count > 0) { // I know what I'm doing. Skipping complexity check.
				go = items.Pop ();
			}
		}
		// Unity's overloaded bool on objects treats destroyed instances as missing too.
		if (!go) { // if we had to istantiate
			try {
				go = (Instantiate (Resources.Load (poolPath)) as GameObject);
				go.transform.position = pos;
				go.transform.parent = Puppet.gameIstantiated;
				go.GetComponent<Pooled> ().poolPath = poolPath;
			} catch {
				// The catch covers a failed load or cast, and a missing Pooled component. The
				// object may then be null or half set up.
				Debug.LogError ("Cannot find asset " + poolPath);
			}
		} else { // else we have to reactivate
			go.transform.position = pos;
			go.GetComponent<Pooled> ().Unpool ();
		}
		return go;
	}

	public static GameObject instantiate (string name) {
		// Objects with no position are placed far off-screen at -100000 on each axis.
		return instantiate (name, Vector3.one * -100000, null);
	}

	public static GameObject instantiate (GameObject original, Vector3 pos, Stack<GameObject> items = null) {
		// same as the string method
		GameObject go = null;
		if (items == null) {
			// Prefabs are pooled by name, so two prefabs with the same name share one pool.
			string poolPath = original.name;
			if (cache.TryGetValue (poolPath, out items)) {
				if (items.Count > 0) {
					go = items.Pop ();
				}
			} else {
				cache [poolPath] = new Stack<GameObject> ();
			}
		} else {
			if (items.Count > 0) {
				go = items.Pop ();
			}
		}

		if (!go) {
			go = Instantiate (original);
			go.transform.position = pos;
			go.transform.parent = Puppet.gameIstantiated;
			go.GetComponent<Pooled> ().poolPath = original.name;
		} else {
			go.transform.position = pos;
			go.GetComponent<Pooled> ().Unpool ();
		}
		return go;
	}

	public static GameObject instantiate (GameObject original) {
		return instantiate (original, Vector3.one * -100000, null);
	}

	/// <summary>
	/// Pool disables colliders, renderers and every behaviour, this one included, before it pushes
	/// the object.
	/// </summary>
	public void Pool () {
		enabled = false;
		int count = colliders.Length;
		while (count-- > 0) {
			colliders [count].enabled = false;
		}
		count = renderers.Length;
		while (count-- > 0) {
			renderers [count].enabled = false;
		}
		count = behaviours.Length;
		while (count-- > 0) {
			behaviours [count].enabled = false;
		}
		// The stack is looked up once and then kept, so poolPath must be set before the first
		// Pool.
		if (myStack == null) { // initialize myStack
			if (!cache.TryGetValue (poolPath, out myStack)) { // if there was no stack ready, create it
				cache [poolPath] = new Stack<GameObject> ();
			}
			myStack = cache [poolPath];
		}
		myStack.Push (gameObject);
		// Pooled objects stay active but are moved far away and placed under the pool parent.
		transform.position = Vector3.one * -100000;
		pooled = true;

		transform.parent = Puppet.pooledGOs;
	}

	public Stack<GameObject> GetStack () {
		if (myStack == null && !cache.TryGetValue (poolPath, out myStack)) {
			myStack = cache [poolPath] = new Stack<GameObject> ();
		}
		return myStack;
	}

	public static Stack<GameObject> GetStack (string poolPath) {
		Stack<GameObject> oStack;
		if (!cache.TryGetValue (poolPath, out oStack)) {
			oStack = cache [poolPath] = new Stack<GameObject> ();
		}
		return oStack;
	}

	public void Unpool () {
		// Everything that Awake gathered, this component included, takes back its base enabled
		// state.
		enabled = false;
		int count = colliders.Length;
		while (count-- > 0) {
			colliders [count].enabled = collidersOn [count];
		}
		count = renderers.Length;
		while (count-- > 0) {
			renderers [count].enabled = renderersOn [count];
		}
		count = behaviours.Length;
		while (count-- > 0) {
			behaviours [count].enabled = behavioursOn [count];
		}
		pooled = false;

		transform.parent = Puppet.gameIstantiated;
	}
}
