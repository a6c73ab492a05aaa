using System;
using System.Collections.Generic;

/// <summary>
/// The missions' hub. The game reports what happens by trigger name (Call, Increment); the active
/// missions listen on caller: a trigger adds one, trigger + "ISUFFIX" adds a value. Achievements
/// report their progress through UpdateAchievementCallback.
/// </summary>
public static class MissionMaster2
{
	public static readonly Caller caller = new Caller();

	public static Action<Mission2Data> UpdateAchievementCallback;

	/// <summary>
	/// The achievements, filled as the missions are made.
	/// </summary>
	public static readonly List<Mission2Data> achievements = new List<Mission2Data>();

	public static void Call(string trigger)
	{
		caller.Call(trigger);
	}

	public static void Increment(string trigger, float value)
	{
		caller.Call(trigger + "ISUFFIX", value);
	}

	/// <summary>
	/// A figure of the run now (money, speed): trigger + "SSUFFIX" carries the value itself.
	/// </summary>
	public static void Set(string trigger, float value)
	{
		caller.Call(trigger + "SSUFFIX", value);
	}

	/// <summary>
	/// Reports every achievement's progress, e.g. once the player signs in.
	/// </summary>
	public static void SubmitAllAchievements()
	{
		if (UpdateAchievementCallback == null)
		{
			return;
		}
		for (int i = 0; i < achievements.Count; i++)
		{
			UpdateAchievementCallback(achievements[i]);
		}
	}
}
