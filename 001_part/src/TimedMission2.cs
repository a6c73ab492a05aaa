/*
 * Implements a mission with a time limit. The countdown starts when startTrigger fires, which
 * resets currentTime and activates the mission. With trigger "time", the goal becomes the limit
 * and progress grows by elapsed seconds; otherwise the clock runs down, scaled by the game time
 * scale while in game, and the mission fails at zero.
 */
using UnityEngine;
using System;
public class TimedMission2 : Mission2
{
    DateTime lastTime;
    public float  timeLimit, currentTime;
    bool goalIsReachTime;

	public TimedMission2(
		string id,
		string trigger,
		string startTrigger,
		float timeLimitInSeconds,
		float goal = 1,
		int level = 1,
		string group = "",
		int tier = 1
		) : base(id, trigger, goal, level, group, tier)
	
	{
		this.hasCustomActivate = true;
		type = "timed";
		timeLimit = timeLimitInSeconds;
		SetCustomTriggerBase(startTrigger, Start);
		goalIsReachTime = trigger == "time";
		if (goalIsReachTime) {
			this.goal = timeLimitInSeconds;
			AddUpdate (UpdateTimeReach);
		} else {
			AddUpdate (UpdateTime);
		}
	}

	void UpdateTimeReach(Mission2 mission){
		// Gaps longer than 2 seconds between updates are dropped, but lastTime still advances, so
		// a long pause costs no time.
		float delta = (float)(DateTime.Now - lastTime).TotalSeconds;
		lastTime = DateTime.Now;
		if (delta > 2) {
			return;
		}
		progress += delta;
		currentTime -= delta;
	}

	/// <summary>
	/// Start also clears any earlier failure, so the mission can be retried.
	/// </summary>
	void Start(Mission2 mission){
		UnfailMission(this);
		currentTime = timeLimit;
		Activate ();
	}
    void UpdateTime(Mission2 miss)
    {
        if (!active)
        {
            return;
        }
        float delta = (float)(DateTime.Now - lastTime).TotalSeconds;
        if (GameMaster.ingame)
        {
            delta *= GameHelper.timeTimeScale;
        }
        lastTime = DateTime.Now;
        if (delta > 2)
        {
            return;
        }
        currentTime -= delta;
		caller.Call ("UpdateProgress");
		if (currentTime <= 0) {
			FailMission(this);
		}
    }

	/// <summary>
	/// currentTime is refilled before base.Reset runs.
	/// </summary>
	public override void Reset(){
		currentTime = timeLimit;
		base.Reset ();
	}
}
