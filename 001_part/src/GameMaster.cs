/*
 * Keeps global session state in static fields and runs a session's lifecycle. Initialize finds or
 * creates a SessionStats and subscribes to save updates. BeginSession hides menu UI and schedules
 * the level load and music through PuppetMaster delays. EndSession loads a dummy scene and cancels
 * the two shared puppets. Pause and Resume swap PuppetMaster.gameState with a saved value, and
 * Vector2 rotation extensions are also supplied.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameMaster {
	public static SessionStats sessionStats;
	public static PlayerStatsJB playerStats;

	public static bool ingame = false;

	public static Caller caller;

	public static Puppet allPlaysPuppet;
	public static Puppet allPlaysPuppetNoTime;

	private static GameState lastState = GameState.None;

	public static bool paused = false;

	public static bool canControl = true;

	public static void Initialize() {
		caller = PuppetMaster.gameCaller;
		sessionStats = GameObject.FindObjectOfType<SessionStats>();
		// Reuses a SessionStats already in the scene, otherwise attaches a new one to a fresh
		// GameObject.
		if (sessionStats == null)
			sessionStats = new GameObject().AddComponent<SessionStats>();

		// Refreshes the cached settings on every save change so the settings getter does not
		// return a stale object.
		Master.caller.Listen("SaveUpdated", UpdateLinkToSaveObject);
	}

	static void UpdateLinkToSaveObject() {
		_settings = SaveObject.Get<Settings>();
	}

	public static void BeginSession() {
		UI.HideGroup("comicStrips");
		UI.HideGroup("main");
		UI.HideGroup("mainBG");

		Resources.UnloadUnusedAssets();

		// Scene load and music are deferred by delays of 4 and 20 passed to WaitToDo.
		PuppetMaster.WaitToDo(() => {
			UnityEngine.SceneManagement.SceneManager.LoadScene(sessionStats.currentLevel);
		},4, null, GameState.None);

		PuppetMaster.WaitToDo(() => {
			AudioController.PlayMusic("fight", 1f, 0f, 0f);
			AudioController.SetCategoryVolume("BGM", 1f);
		}, 20, null, GameState.None);
	}

	static void ResetStats() {

		playerStats.cashThisRun = 0;
	}

	public static void Pause() {
		// Rejecting a second Pause keeps lastState from being overwritten with Paused.
		if (!canControl || paused)
			return;

		Master.caller.Call("PauseGame");
	
		paused = true;
		lastState = PuppetMaster.gameState;
		PuppetMaster.gameState = GameState.Paused;
	}
	public static void Resume() {
		if (PuppetMaster.gameState == GameState.Paused) {
			// paused clears only after a delay of 2, so a Pause right after Resume is still
			// rejected.
			PuppetMaster.WaitToDo(() => {
				paused = false;
			}, 2, null, GameState.None);

			Master.caller.Call("ResumeGame");
			PuppetMaster.gameState = lastState;

		}
	}
	public static void Restart() {

		EndSession();
		BeginSession();
	}

	public static void Set<Type>(System.Type type, Type value) {

	}

	public static void EndSession() {
		ingame = false;
		MissionMaster2.Call("runEndResetTrigger");

		UnityEngine.SceneManagement.SceneManager.LoadScene("Dummy");

		PuppetMaster.CycleGameplay();
		// Both shared puppets must be assigned before EndSession runs.
		allPlaysPuppet.CancelEverything();
		allPlaysPuppet = null;

		allPlaysPuppetNoTime.CancelEverything();
		allPlaysPuppetNoTime = null;

		GameHelper.EndSession();

		FPI.inst.CustomLoginCallback = null;
	}
		
	public static ObscuredFloat multiplier;

	static Settings _settings;
	public static Settings settings {
		get {
			if (_settings == null)
				_settings = SaveObject.Get<Settings>();

			return _settings;
		}
	}

	public static Quaternion DirectionToRotation(this Vector2 vector, float add = 0f) {
		if (add != 0) {
			// Example: vector (1,0) gives z 270, and add = 90 makes it 360, pointing up.
			var offset = Quaternion.FromToRotation(Vector2.up, vector.normalized).eulerAngles;
			offset.z += add;
			return Quaternion.Euler(offset);
		}
			
		return Quaternion.FromToRotation(Vector2.up, vector.normalized);
	}

	public static Vector2 Rotate(this Vector2 vector, float angle) {
		// Rotates counterclockwise about z, so (1,0) at 90 becomes (0,1).
		var rotated = Quaternion.Euler(0, 0, angle) * vector;
		return new Vector2(rotated.x, rotated.y);
	}
}
