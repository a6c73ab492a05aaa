/*
 * Holds mission state in public fields on a Unity component: active missions, finished and
 * unlocked ids, and pick counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionSave : MonoBehaviour {

	public List<Mission2Data> activeMissions = new List<Mission2Data>();
	public List<string> finishedIds = new List<string>();
	public List<string> unlocks = new List<string>();
	public int numMissionsAllowed;
	public int numMissionsPicked;
	public bool unlockAll;

}
