using Chronos;
using UnityEngine;

/// <summary>
/// The run's helper, held by the level's scene.
/// </summary>
public class GameHelper : MonoBehaviour
{
	public static GameHelper instance;

	/// <summary>
	/// The run is seen upside down: things on screen flip to match.
	/// </summary>
	public bool reverseScreen;

	/// <summary>
	/// How fast the world scrolls under the hero, units a 60 fps frame: the hero's speed.
	/// </summary>
	public float generalSpeed
	{
		get { return MainChar.instance ? MainChar.instance.generalSpeed : 0f; }
	}

	/// <summary>The same, eased: what the spawned crowds keep pace with.</summary>
	public float easedSpeed;

	/// <summary>The global clock's time scale, read once a frame.</summary>
	public static float timeTimeScale = 1f;
	/// <summary>A rift's doors stand this many times further apart, per rift level.</summary>
	public static int riftLevelMultiplier = 2;
	/// <summary>The speed up to which a horizontal boost helps a slow hero the most.</summary>
	public static float targetHelpSpdBoost = 100f;
	/// <summary>The gummies' upgrade levels on average, which make special gummies more frequent.</summary>
	public static float avgUpgLvlsForSpecialSpawn;
	/// <summary>The genie gummy's chance level: 1 with the Gumbler mod on, else it never comes.</summary>
	public static int genieHave;

	/// <summary>Seconds between two ad gummies, and between two candy wrapped gummies.</summary>
	const float adGummyTime = 180f;
	const float candyWrappedGummyTime = 120f;

	public int riftLevel;
	public int currentStep = -1;
	public bool isEnding;
	/// <summary>The round may end into the debrief (a bag counting cash holds it back).</summary>
	public bool canFinish = true;
	public bool sliding;
	public bool hasAlreadyPlayedCookinator;

	/// <summary>Distance flown this run, and what the spawners measure from.</summary>
	public long distance;
	public float distanceTotal;
	public float spawnDistance;
	public float specialSpawnDistance;

	public Cameraman camera;
	public Shaker shaker;
	public GameObject groundCam;
	public Material groundMaterial;
	public Transform levelContainer;
	public AudioObject portalLoop;
	public Transform bag;

	public BasicLevel currentLevel;
	public LevelEventMonitor monitor;
	public NormalSpawner spawnerBasic;
	/// <summary>The hud's speedometer: the hero's speed as he flies, against his launch's.</summary>
	public Speedometer speedometer;

	float fractionalDistance;
	float shownSpeed;
	float lastTimeScale = 1f;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The level's scene is up: the session's hubs, the level, its events, the hero and the session's
	/// opponent; he waits in the ring for the player.
	/// </summary>
	private void Start()
	{
		GameMaster.ingame = true;
		GameMaster.paused = false;
		GameMaster.canControl = true;
		GameMaster.playerStats = new PlayerStatsJB();
		GameMaster.playerStats.doubleMoney = doubleMoney;
		GameMaster.allPlaysPuppet = new GameObject("allPlaysPuppet").AddComponent<Puppet>();
		GameMaster.allPlaysPuppetNoTime = new GameObject("allPlaysPuppetNoTime").AddComponent<Puppet>();
		PuppetMaster.gameState = GameState.Play;

		Progress progress = SaveObject.Get<Progress>();
		riftLevel = progress.rift;
		MissionMaster2.Call(riftLevel > 0 ? "InRift" : "notInRift");
		genieHave = progress.activeMods != null && progress.activeMods.Contains("jellygenie") ? 1 : 0;
		avgUpgLvlsForSpecialSpawn = ((int)progress.barrel + progress.corruptedCop + progress.drill + progress.flappy + progress.hotPepper
			+ progress.kirbyLevel + progress.pogo + progress.stickyBall + progress.balloon + progress.cashFilled + progress.explosives) / 11f;
		camera = Cameraman.inst;
		shaker = camera.GetComponent<Shaker>();
		levelContainer = GameObject.Find("LevelMover").transform;
		GlobalClock.theClock.localTimeScale = 1f;
		timeTimeScale = 1f;

		currentLevel = new Level1();
		GameMaster.sessionStats.currentLevelStats = currentLevel;
		// The opponent chosen in the save, with the health it kept: a KO'd one comes back at full health.
		if (progress.curOpponent < GameMaster.sessionStats.opponents.Length)
		{
			GameMaster.sessionStats.currentOpponent = GameMaster.sessionStats.opponents[progress.curOpponent];
		}
		if (progress.curOpponentHealth <= 0f)
		{
			progress.curOpponentHealth = CharacterStats.opponentHealth;
		}
		Puppet.instantiate("MainChar/" + GameMaster.sessionStats.currentChar, new Vector3(0, -570, 0)).GetComponent<MainChar>();
		Puppet.instantiate("enemies/00_opponents/" + GameMaster.sessionStats.currentOpponent, new Vector3(400, -570, 0));
		// The run's ground, where the hero stands: the plane its bursts bounce off (up its normal).
		Transform ground = new GameObject("ground").transform;
		ground.position = new Vector3(0, -570, 0);
		UnityParticleExplosion.allColliders.Clear();
		UnityParticleExplosion.allColliders.Add(ground);
		monitor = new LevelEventMonitor();
		monitor.start(currentLevel.events);
		// A run on a rift's floor: the rift's level, the hero in the rift from the start.
		if (riftLevel > 0)
		{
			monitor.ChangeRift(riftLevel);
			MainChar.instance.SwitchRift();
		}
		spawnerBasic = new NormalSpawner();
		speedometer = UI.Get<Speedometer>("speedometer");

		GameMaster.allPlaysPuppet.SetUpdate(updateTime, "updateTime");
		Master.caller.Call("newGameplaySession");
	}

	/// <summary>Double money: bought for good, or while time of it is left.</summary>
	static bool doubleMoney
	{
		get { return SaveObject.Get<KongStats>().bg || SaveObject.Get<Times>().doubleMoneyTimeLeft > 0f; }
	}

	/// <summary>
	/// Each frame the crowds ease to the hero's pace; when the global clock changes pace,
	/// everything with a timeline follows. Time of double money left goes down as the run uses it.
	/// </summary>
	void updateTime()
	{
		Times times = SaveObject.Get<Times>();
		if (times.doubleMoneyTimeLeft > 0f)
		{
			times.doubleMoneyTimeLeft = Mathf.Max(0f, times.doubleMoneyTimeLeft - Time.deltaTime);
			GameMaster.playerStats.doubleMoney = doubleMoney;
		}
		easedSpeed = Mathf.Lerp(easedSpeed, generalSpeed, 0.05f);
		timeTimeScale = GlobalClock.theClock.localTimeScale;
		if (timeTimeScale != lastTimeScale)
		{
			lastTimeScale = timeTimeScale;
			GameMaster.caller.Call("updateTime");
		}
	}

	/// <summary>The level's spawn pack for step, from distance on.</summary>
	public void BeginSpawn(int step, float distance)
	{
		currentStep = Mathf.Max(currentStep, step);
		SpawnInfoVO[] infos = currentLevel.SpawnInfos;
		spawnerBasic.beginSpawn(infos[Mathf.Clamp(step, 0, infos.Length - 1)], distance);
	}

	/// <summary>Each frame of the flight: the hero's speed moves the level on (LevelMover scrolls left).</summary>
	public void UpdateDistance()
	{
		float step = generalSpeed * timeTimeScale * Time.smoothDeltaTime / 0.016666f;
		levelContainer.position -= new Vector3(step, 0f, 0f);
		fractionalDistance += step;
		long whole = (long)fractionalDistance;
		fractionalDistance -= whole;
		distance += whole;
		MissionMaster2.Increment("distanceCovered", whole);
		spawnDistance += step;
		specialSpawnDistance += step;
		speedometer.SetSpeed(generalSpeed, shownSpeed);
		shownSpeed = generalSpeed;
	}

	/// <summary>Particles at entity, offset by x, y, z, thrown up by force; withSpeed, they ride the level.</summary>
	public void spawnParticles(BasicSimpleEntity entity, string path, float x = 0f, float y = 0f, float z = 0f, float force = 0f, bool withSpeed = true, float rotation = 0f)
	{
		spawnParticles(entity.transform, path, x, y, z, force, withSpeed, rotation);
	}

	public void spawnParticles(Transform from, string path, float x = 0f, float y = 0f, float z = 0f, float force = 0f, bool withSpeed = true, float rotation = 0f)
	{
		GameObject particles = Puppet.instantiate(path, from.position + new Vector3(x, y, z));
		particles.transform.rotation = Quaternion.Euler(0, 0, rotation);
		NormalParticleExplosion explosion = particles.GetComponent<NormalParticleExplosion>();
		explosion.withSpeed = withSpeed;
		explosion.explosionYForce = force;
		explosion.explode(particles.transform.position);
	}

	/// <summary>Particles that stay where they are shown, off the level's scrolling.</summary>
	public void spawnParticlesOffWorld(Transform from, string path)
	{
		spawnParticles(from, path, 0f, 0f, 0f, 0f, false);
	}

	/// <summary>The ring opponent takes damage from the launch, down from the health the save keeps: KO at 0.</summary>
	public void hurtOpponent(float damage)
	{
		Progress progress = SaveObject.Get<Progress>();
		progress.curOpponentHealth = Mathf.Max(0f, progress.curOpponentHealth - damage);
		if (progress.curOpponentHealth <= 0f)
		{
			BasicRingOpponent.inst.isKO = true;
			MissionMaster2.Increment("opponentsDefeated", 1);
		}
		GameMaster.caller.Call<float>("hurtOpponent", damage);
	}

	/// <summary>The hero's life bar of the last boss fight, shown from 0 to 1.</summary>
	public void UpdateMyHealth(float health)
	{
		GameMaster.caller.Call<float>("updateMyHealth", health);
	}

	public void UpdateLastBossHealth(float health, bool instant = false)
	{
		GameMaster.caller.Call<float>("updateLastBossHealth", health);
	}

	/// <summary>The story's end is reached: no more spawns, the hud goes, the allies come in.</summary>
	public void EndGamePrepare()
	{
		isEnding = true;
		canFinish = true;
		GameMaster.allPlaysPuppet.SetUpdate(null, "spawnUpdate");
		UI.HideGroup("hud");
		MainChar.instance.SpawnMyAllies();
	}

	/// <summary>The chili bomb saved the hero in the ending: its cut scene then the debrief.</summary>
	public void GameEndCutsceneAfterChili()
	{
		GameMaster.caller.Call("gameEndCutscene");
	}

	/// <summary>An ad gummy went by: the next one comes after the full wait.</summary>
	public static void MissedAdGummySpawnTime()
	{
		SaveObject.Get<Times>().adTime = adGummyTime;
	}

	public static void MissedCandyWrappedGummySpawnTime()
	{
		SaveObject.Get<Times>().cwTime = candyWrappedGummyTime;
	}

	/// <summary>The ad gummy was taken: the next one comes after the full wait.</summary>
	public static void SetAddGummySpawnTime()
	{
		SaveObject.Get<Times>().adTime = adGummyTime;
	}

	/// <summary>
	/// The run is over: its helper goes with its scene, and the next run's scene brings another.
	/// </summary>
	public static void EndSession()
	{
		instance = null;
	}
}
