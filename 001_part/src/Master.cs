using UnityEngine;

/// <summary>
/// The game's hub: its messages, the version its saves carry, the occasion and sale on (none by
/// default), and MandatoryInitialize, which the splash calls as it ends to set up what the menus,
/// the store and the runs need before the player acts.
/// </summary>
public static class Master
{
	public static string occasion = "";
	public static bool isHolidayEvent;
	public static bool isSale;
	/// <summary>
	/// A prefab name under "enemies/" that levels spawn as an extra troublemaker; empty for none.
	/// </summary>
	public static string cheatTroublemaker = "";
	public static float basicIncomMultiplier = 1f;

	static bool initialized;

	/// <summary>
	/// The messages the save ("SaveUpdated") and the shop share.
	/// </summary>
	public static Caller caller
	{
		get { return Caller.instance; }
	}

	public static string version
	{
		get { return Application.version; }
	}

	public static long LongMin(long a, long b)
	{
		return a < b ? a : b;
	}

	/// <summary>
	/// Runs once. The front end (FPI), the debrief and the input reader wake before the UI, so
	/// buttons find FPI as they wake; they and the UI outlive the scenes that runs load. The
	/// missions are made once all of it is there, and purchases the store delivered meanwhile are
	/// granted last.
	/// </summary>
	public static void MandatoryInitialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		GameObject master = new GameObject("Master");
		Object.DontDestroyOnLoad(master);
		master.AddComponent<Inputs>();
		master.AddComponent<FPI>();
		master.AddComponent<Debrief>();
		GameObject ui = (GameObject)Object.Instantiate(Resources.Load("UI"));
		Object.DontDestroyOnLoad(ui);
		// The root sets itself up as it wakes.
		ui.GetComponent<UI>();
		GameMaster.Initialize();
		FPM.StartMissions();
		Kong.GameIsReadyForIAP();
	}
}
