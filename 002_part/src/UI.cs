using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The UI root. Items (pages, buttons, texts) register by their GameObject's name and are found
/// by it; a page that isn't up is loaded from its pack, the prefab of that name in Resources. It
/// keeps the groups' member names and the UI's messages (caller).
/// </summary>
public class UI : MonoBehaviour
{
	public static UI instance;

	public static readonly Caller caller = new Caller();

	public static Camera camera;

	/// <summary>
	/// The front end, which sets itself here: buttons and reactions call its methods by name.
	/// </summary>
	public static MonoBehaviour FPI;

	/// <summary>
	/// True since the last controller move, false since the last tap.
	/// </summary>
	public static bool usesControllers;

	private static Dictionary<string, UIItem> items = new Dictionary<string, UIItem>();

	private static NumberFormatInfo spaced = new NumberFormatInfo { NumberGroupSeparator = " " };

	public Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();

	static UI()
	{
		// An ad playing disables every button until it ends.
		caller.Listen("DisableAll", UIButton.DisableAll);
		caller.Listen("RecoverFromDisable", UIButton.RecoverFromDisableAll);
	}

	private void Awake()
	{
		instance = this;
		camera = GetComponentInChildren<Camera>() ?? GetComponent<Camera>();
		UIItem[] found = GetComponentsInChildren<UIItem>(true);
		for (int i = found.Length; i-- > 0; )
		{
			found[i].Register();
		}
	}

	public static void AddItem(UIItem item)
	{
		items[item.name] = item;
	}

	public static void RemoveItem(UIItem item)
	{
		UIItem found;
		if (items.TryGetValue(item.name, out found) && found == item)
		{
			items.Remove(item.name);
		}
	}

	public static UIItem Get(string name, bool load = false)
	{
		return Find(name, load, typeof(UIItem));
	}

	public static T Get<T>(string name, bool load = false)
	{
		UIItem item = Find(name, load, typeof(UIItem));
		return item == null ? default(T) : item.GetComponent<T>();
	}

	public static UIPage GetPage(string name, bool load = false)
	{
		return Find(name, load, typeof(UIPage)) as UIPage;
	}

	public static UIButton GetButton(string name, bool load = false)
	{
		return Find(name, load, typeof(UIButton)) as UIButton;
	}

	/// <summary>
	/// Loads a page's pack ahead of its first showing.
	/// </summary>
	public static void PreloadPage(string name)
	{
		UIItem item;
		if (!items.TryGetValue(name, out item) || item == null)
		{
			LoadPack(name);
		}
	}

	/// <summary>
	/// A registered item; else, when loading, the item of that name in its pack, or on a scene that
	/// isn't written the UI root's placeholder child. An object of that name holding no item
	/// (always the case for a placeholder) is given one of the asked type, and so is a placeholder
	/// first asked for as a plain item, once asked for as a page or a button.
	/// </summary>
	private static UIItem Find(string name, bool load, Type type)
	{
		UIItem item;
		items.TryGetValue(name, out item);
		UIItem typed;
		if (item != null && !type.IsInstanceOfType(item) && (typed = item.GetComponent(type) as UIItem) != null)
		{
			typed.Register();
			item = typed;
		}
		if (item == null && instance != null)
		{
			Transform found = load ? LoadPack(name) : instance.transform.Find(name);
			items.TryGetValue(name, out item);
			if (item == null && found != null && (item = found.GetComponent(type) as UIItem) != null)
			{
				item.Register();
			}
		}
		return item;
	}

	private static Transform LoadPack(string name)
	{
		GameObject pack = (GameObject)Instantiate(Resources.Load(name));
		// A pack sets itself up as it wakes; a placeholder prefab holds none until asked.
		pack.GetComponent<UIPack>();
		return pack.transform;
	}

	public static void HideGroup(string group, bool instant = false, bool noReaction = false)
	{
		List<string> names;
		if (instance.groups.TryGetValue(group, out names))
		{
			for (int i = names.Count; i-- > 0; )
			{
				UIPage page = Get(names[i]) as UIPage;
				if (page != null)
				{
					page.Hide(instant, noReaction);
				}
			}
		}
	}

	/// <summary>
	/// A tutorial's pointer goes over the named button, and every other button is disabled until
	/// UIButton.RecoverFromDisableAll.
	/// </summary>
	public static void PointTo(string name, GameObject pointer)
	{
		UIButton button = GetButton(name);
		UIButton.DisableAll();
		UIButton.onlyEnabled = button;
		pointer.SetActive(true);
		pointer.transform.position = button.transform.position + Vector3.back;
	}

	/// <summary>
	/// Digits in groups of three: 1234567 reads "1 234 567".
	/// </summary>
	public static string spacify(long value)
	{
		return value.ToString("#,0", spaced);
	}

	/// <summary>
	/// A count of seconds as a clock: 75 reads "1:15", 3725 reads "1:02:05".
	/// </summary>
	public static string Timify(int seconds)
	{
		int hours = seconds / 3600;
		return hours > 0 ? string.Format("{0}:{1:00}:{2:00}", hours, seconds / 60 % 60, seconds % 60) : string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}
}
