using System.Collections.Generic;

/// <summary>
/// The missions on the strips, one a slot: free slots take the open missions of lowest level
/// first, one a group at a time; a mission collected on the debrief leaves its slot to the next.
/// </summary>
public static class MissionPicker2
{
	static readonly List<MissionSlot2> slots = new List<MissionSlot2>();

	public static bool hasMission
	{
		get { return slots.Exists(s => s.mission != null); }
	}

	/// <summary>
	/// The slots the save allows, three until it says otherwise.
	/// </summary>
	public static int numSlots
	{
		get
		{
			int allowed = SaveObject.Get<MissionSave>().numMissionsAllowed;
			return allowed > 0 ? allowed : 3;
		}
	}

	public static MissionSlot2 GetSlot(int slot)
	{
		while (slots.Count <= slot)
		{
			slots.Add(new MissionSlot2());
		}
		return slots[slot];
	}

	public static void Clear()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			slots[i].mission = null;
		}
	}

	public static void Put(int slot, Mission2 mission)
	{
		MissionSlot2 s = GetSlot(slot);
		s.mission = mission;
		mission.caller = s.caller;
		mission.data.slot = slot;
	}

	/// <summary>
	/// Fills the free slots; tells whether any took a mission.
	/// </summary>
	public static bool Pick()
	{
		bool picked = false;
		for (int i = 0; i < numSlots; i++)
		{
			if (GetSlot(i).mission != null)
			{
				continue;
			}
			Mission2 next = Next();
			if (next == null)
			{
				break;
			}
			MissionSave save = SaveObject.Get<MissionSave>();
			save.numMissionsPicked++;
			next.data = new Mission2Data { id = next.id };
			// Candies to collect with it: its tier, more with the token multiplier bought.
			next["numTokens"] = next.tier * (1 + SaveObject.Get<Progress>().tokenMultiplierLevel);
			Put(i, next);
			save.activeMissions.Add(next.data);
			next.StartTracking();
			picked = true;
		}
		return picked;
	}

	static Mission2 Next()
	{
		MissionSave save = SaveObject.Get<MissionSave>();
		Mission2 best = null;
		foreach (Mission2 mission in MissionMaster2.allMissions)
		{
			if (mission.isAchievement || save.finishedIds.Contains(mission.id) || slots.Exists(s => s.mission != null && (s.mission == mission || s.mission.group == mission.group)))
			{
				continue;
			}
			if ((best == null || mission.level < best.level) && mission.unlocked)
			{
				best = mission;
			}
		}
		return best;
	}

	/// <summary>
	/// Gives the slot's accomplished mission its reward: it is finished, and its strip pays its
	/// candies and cards.
	/// </summary>
	public static void Collect(int slot)
	{
		Mission2 mission = GetSlot(slot).mission;
		MissionMaster2.Finish(mission);
		mission.caller.Call("Collected");
	}

	/// <summary>
	/// The debrief is done with a collected mission: its slot takes the next.
	/// </summary>
	public static void OnMissionFinished()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i].mission != null && slots[i].mission.state == Mission2State.finished)
			{
				slots[i].mission = null;
			}
		}
		Pick();
		Master.caller.Call("refreshMissions");
	}
}
