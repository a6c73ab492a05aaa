using System;
using System.Collections.Generic;

/// <summary>
/// A mission or an achievement (one without a group). While it counts, its trigger adds one,
/// trigger + "ISUFFIX" adds a value and trigger + "SSUFFIX" sets one (keeping the highest unless
/// told otherwise). It counts only while active: from its activate trigger to its deactivate
/// trigger when it has them, else always. Its goal reached, it is accomplished; an achievement is
/// then done, a mission waits for the debrief to give its reward. Its state lives in data, which
/// the save keeps.
/// </summary>
public class Mission2
{
	public string id;
	public string trigger;
	public float goal;
	public int level;
	public string group;
	public int tier;
	public string type = "";
	public string picture;

	public bool active;
	/// <summary>
	/// It starts inactive and something of its own (a start trigger) activates it.
	/// </summary>
	protected bool hasCustomActivate;

	/// <summary>
	/// Tells what happens to it ("UpdateProgress", "Collected"); its slot's while it is on a strip.
	/// </summary>
	public Caller caller = new Caller();

	public Mission2Data data;
	public Action<Mission2> check;

	bool keepMax = true;
	bool resetOnRunEnd;
	bool tracked;
	Func<Mission2, bool> activateUpdate;
	readonly List<string> progressTriggers = new List<string>();
	readonly List<Action<Mission2>> updates = new List<Action<Mission2>>();
	readonly List<string> lockKeys = new List<string>();
	readonly List<string> controlTriggers = new List<string>();
	readonly List<Action> controlActions = new List<Action>();
	int activateTriggers;
	readonly Action onProgress;
	readonly Action<float> onIncrement, onSet;

	public Mission2(string id, string trigger, float goal = 1, int level = 1, string group = "", int tier = 1)
	{
		this.id = id;
		this.trigger = trigger;
		this.goal = goal;
		this.level = level;
		this.group = group;
		this.tier = tier;
		data = new Mission2Data { id = id };
		onProgress = () => { Count(progress + 1); };
		onIncrement = x => { Count(progress + x); };
		onSet = x => { Count(keepMax ? Math.Max(progress, x) : x); };
		progressTriggers.Add(trigger);
		Control("runEndResetTrigger", OnRunEnd);
		MissionMaster2.Register(this);
	}

	public bool isAchievement
	{
		get { return group == ""; }
	}

	public float progress
	{
		get { return data.progress; }
		set
		{
			if (data.progress == value)
			{
				return;
			}
			data.progress = value;
			caller.Call("UpdateProgress");
			if (isAchievement && MissionMaster2.UpdateAchievementCallback != null)
			{
				MissionMaster2.UpdateAchievementCallback(data);
			}
			Verify();
		}
	}

	public Mission2State state
	{
		get { return data.state; }
		set { data.state = value; }
	}

	public float this[string key]
	{
		get
		{
			float value;
			data.custom.TryGetValue(key, out value);
			return value;
		}
		set { data.custom[key] = value; }
	}

	public float GetCustomData(string key)
	{
		return this[key];
	}

	public virtual float amountLeft
	{
		get { return goal - progress; }
	}

	public virtual float progressPercent
	{
		get { return progress / goal; }
	}

	/// <summary>
	/// Open when it has no lock, or one of its keys is unlocked or opened by the story.
	/// </summary>
	public bool unlocked
	{
		get
		{
			MissionSave save = SaveObject.Get<MissionSave>();
			return lockKeys.Count == 0 || save.unlockAll || lockKeys.Exists(k => save.unlocks.Contains(k) || MissionMaster2.IsStoryKeyOpen(k));
		}
	}

	#region Setup

	public Mission2 AddProgressTrigger(string trigger)
	{
		progressTriggers.Add(trigger);
		return this;
	}

	public Mission2 SetLock(params string[] keys)
	{
		lockKeys.AddRange(keys);
		return this;
	}

	public Mission2 SetPicture(string picture)
	{
		this.picture = picture;
		return this;
	}

	public Mission2 SetType(string type)
	{
		this.type = type;
		return this;
	}

	/// <summary>
	/// Set with false, a set value replaces the progress even when lower.
	/// </summary>
	public Mission2 SetKeepMax(bool keepMax)
	{
		this.keepMax = keepMax;
		return this;
	}

	public Mission2 SetCheck(Action<Mission2> check)
	{
		this.check = check;
		return this;
	}

	/// <summary>
	/// Its progress starts again with each run.
	/// </summary>
	public Mission2 ResetOnStartGameplay()
	{
		resetOnRunEnd = true;
		return this;
	}

	public Mission2 SetResetTrigger(string trigger)
	{
		Control(trigger, Reset);
		return this;
	}

	/// <summary>
	/// The trigger fails it for the rest of the run, and with reset drops its progress.
	/// </summary>
	public Mission2 SetFailTrigger(string trigger, bool reset = false)
	{
		Control(trigger, () =>
		{
			FailMission(this);
			if (reset)
			{
				Reset();
			}
		});
		return this;
	}

	public Mission2 SetActivateTrigger(string trigger)
	{
		activateTriggers++;
		Control(trigger, () => OnActivate(false));
		return this;
	}

	public Mission2 SetDeactivateTrigger(string trigger, bool reset)
	{
		Control(trigger, () => OnDeactivate(reset));
		return this;
	}

	/// <summary>
	/// It counts only between the two triggers; the flags reset its progress as it activates or
	/// deactivates.
	/// </summary>
	public Mission2 SetActivateDeactivateTrigger(string activate, string deactivate, bool resetOnActivate = false, bool resetOnDeactivate = false)
	{
		activateTriggers++;
		Control(activate, () => OnActivate(resetOnActivate));
		return SetDeactivateTrigger(deactivate, resetOnDeactivate);
	}

	/// <summary>
	/// Asked each frame whether it counts.
	/// </summary>
	public Mission2 SetActivateDeactivateUpdate(Func<Mission2, bool> isActive)
	{
		activateUpdate = isActive;
		return this;
	}

	public Mission2 SetCustomTrigger(string trigger, Action<Mission2> action)
	{
		SetCustomTriggerBase(trigger, action);
		return this;
	}

	protected void SetCustomTriggerBase(string trigger, Action<Mission2> action)
	{
		Control(trigger, () => action(this));
	}

	/// <summary>
	/// Runs each frame while it counts.
	/// </summary>
	protected void AddUpdate(Action<Mission2> update)
	{
		updates.Add(update);
	}

	void Control(string trigger, Action action)
	{
		controlTriggers.Add(trigger);
		controlActions.Add(action);
	}

	#endregion

	#region Counting

	/// <summary>
	/// Listens to what moves it on, from its pick (or from the start for an achievement) to its
	/// goal.
	/// </summary>
	public void StartTracking()
	{
		if (tracked || state != Mission2State.inProgress)
		{
			return;
		}
		tracked = true;
		for (int i = 0; i < controlTriggers.Count; i++)
		{
			MissionMaster2.caller.Listen(controlTriggers[i], controlActions[i]);
		}
		if (!hasCustomActivate && activateTriggers == 0 && activateUpdate == null)
		{
			Activate();
		}
	}

	public void StopTracking()
	{
		if (!tracked)
		{
			return;
		}
		tracked = false;
		for (int i = 0; i < controlTriggers.Count; i++)
		{
			MissionMaster2.caller.CancelListen(controlTriggers[i], controlActions[i]);
		}
		if (active)
		{
			Deactivate();
		}
	}

	public virtual void Activate()
	{
		if (active)
		{
			return;
		}
		active = true;
		for (int i = 0; i < progressTriggers.Count; i++)
		{
			MissionMaster2.caller.Listen(progressTriggers[i], onProgress);
			MissionMaster2.caller.Listen(progressTriggers[i] + "ISUFFIX", onIncrement);
			MissionMaster2.caller.Listen(progressTriggers[i] + "SSUFFIX", onSet);
		}
	}

	public virtual void Deactivate()
	{
		active = false;
		for (int i = 0; i < progressTriggers.Count; i++)
		{
			MissionMaster2.caller.CancelListen(progressTriggers[i], onProgress);
			MissionMaster2.caller.CancelListen(progressTriggers[i] + "ISUFFIX", onIncrement);
			MissionMaster2.caller.CancelListen(progressTriggers[i] + "SSUFFIX", onSet);
		}
	}

	void OnActivate(bool reset)
	{
		if (reset)
		{
			Reset();
		}
		if (!active)
		{
			Activate();
		}
	}

	void OnDeactivate(bool reset)
	{
		if (active)
		{
			Deactivate();
		}
		if (reset)
		{
			Reset();
		}
	}

	/// <summary>
	/// The run is over: a failure is forgiven, a mission of one run starts again.
	/// </summary>
	void OnRunEnd()
	{
		UnfailMission(this);
		if (resetOnRunEnd)
		{
			Reset();
		}
	}

	public virtual void Reset()
	{
		progress = 0;
	}

	/// <summary>
	/// Run by MissionMaster2 each frame while it is tracked.
	/// </summary>
	public void Update()
	{
		if (!tracked)
		{
			return;
		}
		if (activateUpdate != null && activateUpdate(this) != active)
		{
			if (active)
			{
				Deactivate();
			}
			else
			{
				Activate();
			}
		}
		for (int i = 0; active && i < updates.Count; i++)
		{
			updates[i](this);
		}
	}

	void Count(float value)
	{
		if (!data.failed)
		{
			progress = value;
		}
	}

	protected static void FailMission(Mission2 mission)
	{
		mission.data.failed = true;
		mission.caller.Call("UpdateProgress");
	}

	protected static void UnfailMission(Mission2 mission)
	{
		mission.data.failed = false;
	}

	protected virtual bool goalReached(Mission2 mission)
	{
		return mission.progress >= mission.goal;
	}

	public void Verify()
	{
		if (tracked && state == Mission2State.inProgress && !data.failed && goalReached(this))
		{
			Achieved();
		}
	}

	/// <summary>
	/// Its goal is reached: it stops counting and is marked, and the save keeps it.
	/// </summary>
	public void Achieved()
	{
		if (state != Mission2State.inProgress)
		{
			return;
		}
		state = Mission2State.accomplished;
		StopTracking();
		caller.Call("UpdateProgress");
		MissionMaster2.OnAccomplished(this);
	}

	#endregion
}
