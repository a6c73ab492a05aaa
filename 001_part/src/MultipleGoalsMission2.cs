/*
 * Extends a mission with extra named sub-goals, each tracked under its own trigger. A mission
 * counts as complete only when the base progress reaches the base goal and every sub-goal reaches
 * its target.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class MultipleGoalsMission2 : Mission2{
	/// <summary>
	/// Parallel lists: index i of each list belongs to the i-th SetGoal call.
	/// </summary>
	private List<Action> incrementOnes = new List<Action>();
	private List<Action<float>> increments = new List<Action<float>>();
	private List<Action<float>> sets = new List<Action<float>>();
	private List<string> triggers = new List<string>();
	private List<float> goals = new List<float>();

	public MultipleGoalsMission2(string id, string trigger, float goal = 1, int level = 1, string group = "", int tier = 1):base(id, trigger, goal, level, group, tier){
		type = "multipleGoals";
	}

	/// <summary>
	/// Returns this so that calls can be chained after construction. Adding the same trigger twice
	/// creates two entries that share one progress value.
	/// </summary>
	public MultipleGoalsMission2 SetGoal(string trigger, float goal){
		triggers.Add(trigger);
		goals.Add (goal);
		incrementOnes.Add (() => {
			OnIncrementProgress(trigger, 1);
		});
		increments.Add ((float x) => {
			OnIncrementProgress(trigger, x);
		});			
		sets.Add ((float x) => {
			OnSetProgress(trigger, x);
		});
		return this;
	}

	/// <summary>
	/// Each sub-goal subscribes to three events: the bare trigger adds 1, trigger+"ISUFFIX" adds
	/// the given amount, and trigger+"SSUFFIX" sets progress to the given amount.
	/// </summary>
	public override void Activate(){
		base.Activate ();
		int i = increments.Count;
		while (i-->0) {
			MissionMaster2.caller.Listen(triggers[i], incrementOnes[i]);
			MissionMaster2.caller.Listen<float>(triggers[i] + "ISUFFIX", increments[i]);
			MissionMaster2.caller.Listen<float>(triggers[i] + "SSUFFIX", sets[i]);
		}
	}

	/// <summary>
	/// The stored delegate instances are cancelled here; these are the same objects that Activate
	/// registered.
	/// </summary>
	public override void Deactivate(){
		base.Deactivate ();
		int i = increments.Count;
		while (i-->0) {
			MissionMaster2.caller.CancelListen(triggers[i], incrementOnes[i]);
			MissionMaster2.caller.CancelListen<float>(triggers[i] + "ISUFFIX", increments[i]);
			MissionMaster2.caller.CancelListen<float>(triggers[i] + "SSUFFIX", sets[i]);
		}
	}

	private void OnSetProgress(string trigger, float set){
		this[trigger] = set;
		Verify (); 
	}
	
	private void OnIncrementProgress(string trigger, float inc){
		this[trigger] += inc;
		Verify ();
	}

	private bool allProgressesCheck(Mission2 miss){
		if (progress < goal) {
			return false;
		}
		int i = triggers.Count;
		while(i-->0){
			if (this[triggers[i]] < goals[i]) {
				return false;
			}
		}
		return true;
	}

	public override void Reset(){
		base.Reset ();
		int i = triggers.Count;
		while(i-->0){
			this[triggers[i]] = 0;
		}
	}

	protected override bool goalReached(Mission2 mission){
		return allProgressesCheck (mission);
	}

	/// <summary>
	/// Sums are taken over the base goal and all sub-goals, with no clamping. For example, base 0/1
	/// with sub-goals 2/5 and 3/3 gives 9 − 5 = 4 left, and 5/9 ≈ 0.56 for progressPercent.
	/// </summary>
	public override float amountLeft{
		get{
			float progressSum = progress;
			float goalSum = goal;
			int i = triggers.Count;
			while(i-->0){
				progressSum += this[triggers[i]];
				goalSum+= goals[i];
			}
			return (goalSum-progressSum);
			
		}
	}
	
	public override float progressPercent{
		get{
			float progressSum = progress;
			float goalSum = goal;
			int i = triggers.Count;
			while(i-->0){
				progressSum += this[triggers[i]];
				goalSum+= goals[i];
			}
			return progressSum/goalSum;
			
		}
	}
}
