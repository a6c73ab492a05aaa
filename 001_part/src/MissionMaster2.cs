using System;
using System.Collections.Generic;

/// <summary>
/// The missions' hub. The game reports what happens by trigger name (Call, Increment, Set); the
/// active missions listen on caller: a trigger adds one, trigger + "ISUFFIX" adds a value, trigger
/// + "SSUFFIX" sets one. Achievements report their progress through UpdateAchievementCallback.
/// </summary>
public static class MissionMaster2
{
	public static readonly Caller caller = new Caller();

	public static Action<Mission2Data> UpdateAchievementCallback;

	/// <summary>
	/// The achievements, registered as they are made and again as they take their state from the save.
	/// </summary>
	public static readonly List<Mission2Data> achievements = new List<Mission2Data>();

	static readonly Dictionary<string, Mission2> missions = new Dictionary<string, Mission2>();
	static readonly List<Mission2> all = new List<Mission2>();

	/// <summary>
	/// Every mission, in the order they were made.
	/// </summary>
	public static List<Mission2> allMissions
	{
		get { return all; }
	}

	/// <summary>
	/// A mission made again under an id replaces the one made before.
	/// </summary>
	public static void Register(Mission2 mission)
	{
		Mission2 old;
		if (missions.TryGetValue(mission.id, out old))
		{
			old.StopTracking();
			all.Remove(old);
			achievements.Remove(old.data);
		}
		missions[mission.id] = mission;
		all.Add(mission);
		if (mission.isAchievement)
		{
			achievements.Add(mission.data);
		}
	}

	public static Mission2 Get(string id)
	{
		Mission2 mission;
		missions.TryGetValue(id, out mission);
		return mission;
	}

	public static void Call(string trigger)
	{
		caller.Call(trigger);
	}

	public static void Increment(string trigger, float value)
	{
		caller.Call(trigger + "ISUFFIX", value);
	}

	public static void Set(string trigger, float value)
	{
		caller.Call(trigger + "SSUFFIX", value);
	}

	/// <summary>
	/// Runs the check of the missions counting on that trigger, which works their progress out.
	/// </summary>
	public static void Check(string trigger)
	{
		for (int i = 0; i < all.Count; i++)
		{
			if (all[i].trigger == trigger && all[i].check != null && all[i].state == Mission2State.inProgress)
			{
				all[i].check(all[i]);
			}
		}
	}

	/// <summary>
	/// Opens the missions locked by that key; free slots take them.
	/// </summary>
	public static void Unlock(string key)
	{
		MissionSave save = SaveObject.Get<MissionSave>();
		if (!save.unlocks.Contains(key))
		{
			save.unlocks.Add(key);
		}
		if (MissionPicker2.Pick())
		{
			Master.caller.Call("refreshMissions");
		}
	}

	/// <summary>
	/// The story's keys follow the save: the first game opens the tutorial missions, a new game the
	/// new games' missions, and each chest level reached its own (the chest outlives a new game).
	/// </summary>
	public static bool IsStoryKeyOpen(string key)
	{
		Progress progress = SaveObject.Get<Progress>();
		int level;
		return key == (progress.ngp > 0 ? "newGamePlus" : "tutoMission")
			|| key.StartsWith("ChestLvl") && int.TryParse(key.Substring(8), out level) && level <= progress.chestLevel;
	}

	/// <summary>
	/// Takes the missions' state from the save (at the start and whenever the save changes): the
	/// achievements count from the start, the missions from their slot, and free slots are filled.
	/// </summary>
	public static void OnSaveRefresh()
	{
		MissionSave save = SaveObject.Get<MissionSave>();
		Dictionary<string, Mission2Data> saved = new Dictionary<string, Mission2Data>();
		foreach (Mission2Data data in save.activeMissions)
		{
			saved[data.id] = data;
		}
		save.activeMissions.Clear();
		achievements.Clear();
		MissionPicker2.Clear();
		for (int i = 0; i < all.Count; i++)
		{
			Mission2 mission = all[i];
			mission.StopTracking();
			if (!saved.TryGetValue(mission.id, out mission.data))
			{
				mission.data = new Mission2Data { id = mission.id };
			}
			if (save.finishedIds.Contains(mission.id))
			{
				mission.data.state = Mission2State.finished;
				mission.data.progress = Math.Max(mission.data.progress, mission.goal);
			}
			if (mission.isAchievement)
			{
				achievements.Add(mission.data);
			}
			else if (mission.data.slot >= 0 && mission.data.state != Mission2State.finished)
			{
				MissionPicker2.Put(mission.data.slot, mission);
			}
			else
			{
				continue;
			}
			if (mission.data.state != Mission2State.finished)
			{
				save.activeMissions.Add(mission.data);
			}
			mission.StartTracking();
		}
		MissionPicker2.Pick();
		Master.caller.CancelListen("missionFinished", MissionPicker2.OnMissionFinished);
		Master.caller.Listen("missionFinished", MissionPicker2.OnMissionFinished);
		// They count in the runs as in the menus.
		PuppetMaster.SetUpdate(UpdateMissions, "missions", GameState.None);
	}

	static void UpdateMissions()
	{
		for (int i = 0; i < all.Count; i++)
		{
			all[i].Update();
		}
	}

	/// <summary>
	/// An achievement is done at once; a mission counts as one more mission complete and waits for
	/// the debrief to give its reward.
	/// </summary>
	public static void OnAccomplished(Mission2 mission)
	{
		if (mission.isAchievement)
		{
			Finish(mission);
		}
		else
		{
			Call("missionComplete");
		}
	}

	/// <summary>
	/// Done for good: the save keeps it among the finished.
	/// </summary>
	public static void Finish(Mission2 mission)
	{
		MissionSave save = SaveObject.Get<MissionSave>();
		mission.state = Mission2State.finished;
		save.activeMissions.Remove(mission.data);
		if (!save.finishedIds.Contains(mission.id))
		{
			save.finishedIds.Add(mission.id);
		}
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
