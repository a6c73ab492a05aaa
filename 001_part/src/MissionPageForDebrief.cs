using UnityEngine;

/// <summary>
/// The debrief's missions page: its strips show the missions' progress, celebrate the accomplished
/// ones and collect them one after the other, each slot taking the next mission; then the debrief
/// goes on.
/// </summary>
public class MissionPageForDebrief : MonoBehaviour
{
	/// <summary>
	/// A strip moved (collected or brought back) since the page opened.
	/// </summary>
	public bool somethingMoved;
	/// <summary>
	/// There were missions on the strips as the page opened.
	/// </summary>
	public bool hadMissions;
	bool done;

	void OnEnable()
	{
		somethingMoved = false;
		done = false;
		hadMissions = MissionPicker2.hasMission;
		Master.caller.Listen("missionFinished", OnMissionFinished);
		Master.caller.Call("ShowMissionStrips");
		PuppetMaster.WaitToDo(() => Master.caller.Call("ShowCompletedMissions"), 20, "showCompletedMissions");
		PuppetMaster.WaitToDo(CanContinue0, 60, "canContinueShotgun");
	}

	void OnDisable()
	{
		Master.caller.CancelListen("missionFinished", OnMissionFinished);
	}

	void OnMissionFinished()
	{
		PuppetMaster.WaitToDo(CanContinue0, 30, "canContinueShotgun");
	}

	/// <summary>
	/// The page goes on: the next accomplished mission is collected, or, none left, the debrief
	/// shows its next screen.
	/// </summary>
	public void CanContinue0()
	{
		PuppetMaster.CancelWaitToDo("canContinueShotgun");
		if (done || !gameObject.activeInHierarchy)
		{
			return;
		}
		for (int i = 0; i < MissionPicker2.numSlots; i++)
		{
			Mission2 mission = MissionPicker2.GetSlot(i).mission;
			if (mission != null && mission.state == Mission2State.accomplished)
			{
				// Should its strip not answer, the page goes on by itself.
				PuppetMaster.WaitToDo(CanContinue0, 200, "canContinueShotgun");
				MissionPicker2.Collect(i);
				return;
			}
		}
		done = true;
		Debrief.inst.DecideNextDebriefScreen();
	}
}
