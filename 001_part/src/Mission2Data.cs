using System.Collections.Generic;

/// <summary>
/// A mission as the save keeps it.
/// </summary>
[System.Serializable]
public class Mission2Data
{
	public string id;
	public float progress;
	public Mission2State state;
	/// <summary>
	/// Failed for the rest of the run: progress doesn't count until the run ends.
	/// </summary>
	public bool failed;
	/// <summary>
	/// The slot it is shown in on the missions' strips; -1 for an achievement.
	/// </summary>
	public int slot = -1;
	/// <summary>
	/// The mission's own counters (sub-goals, candies to give...), by name.
	/// </summary>
	public Dictionary<string, float> custom = new Dictionary<string, float>();
}
