// The host's part of a launch, what the engine does when the game starts: the load methods
// around the first scene, and what each scene (and each prefab of a run) holds that the code
// reads from it. The tests launch the game through it too.
using System;
using System.Collections.Generic;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

public static class Launch
{
	public const string firstScene = "Splash";

	/// <summary>The splash of the first scene, and its close button where the scene holds it.</summary>
	public static Stub splash;
	static Transform closer;
	static float closerRestY;

	/// <summary>
	/// Scene name to what it holds; a scene that isn't listed holds nothing the code reads. Each
	/// object is a placeholder: no layout or art is written.
	/// </summary>
	static readonly Dictionary<string, Action<Transform>> scenes = new Dictionary<string, Action<Transform>>
	{
		// The splash with its logo, its bumper (an animation of 3 s that plays once), its video and
		// promo screen (hidden), its close button, and the camera.
		{ firstScene, root =>
		{
			root.Find("Main Camera").GetComponent<Camera>();
			splash = root.Find("Stub").GetComponent<Stub>();
			splash.GetComponent<SpriteRenderer>();
			splash.CNIntro.gameObject.SetActive(false);
			splash.CNFakeAd.SetActive(false);
			GAFMovieClip bumper = splash.JBKongIntro.GetComponent<GAFMovieClip>();
			bumper.setAnimationWrapMode(GAFWrapMode.Once);
			bumper.frameCount = 90;
			closer = GameObject.Find("Closer").transform;
			closerRestY = closer.position.y;
		} },
		// The level: its run helper, the camera that follows the hero (with its shaker and speed
		// lines), and the KO screen of the last boss. The debrief that the end of the round shows is
		// Master's.
		{ "Gameplay", root =>
		{
			Transform camera = root.Find("Main Camera");
			camera.GetComponent<Camera>();
			camera.GetComponent<tk2dCamera>();
			camera.GetComponent<Shaker>();
			camera.GetComponent<Cameraman>();
			camera.Find("SpeedLines").GetComponent<SpeedLinesGen>();
			root.Find("koScreen/ko/white").GetComponent<tk2dClippedSprite>();
			root.Find("koScreen").GetComponent<koScreen>();
			root.Find("GameHelper").GetComponent<GameHelper>();
			foreach (KeyValuePair<string, Action<GameObject>> prefab in prefabs)
			{
				GameObject loaded = Resources.Load<GameObject>(prefab.Key);
				prefab.Value(loaded);
				// Its puppet pools it under its path, and the end of the gameplay takes it away: the
				// hero for good, the rest back to the pool.
				Puppet pup = loaded.GetComponent<Puppet>();
				pup.poolPath = prefab.Key;
				pup.onEndGameplay = prefab.Key.StartsWith("MainChar/") ? ChangeSceneReaction.Destroy : ChangeSceneReaction.Pool;
			}
		} },
	};

	/// <summary>
	/// Prefab path to what it holds that a run reads (a placeholder is blank): the hero's collider,
	/// the gummies' colliders on the enemies' layer and their kind, the doors' Door, the coins' Currency.
	/// </summary>
	static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>
	{
		{ "MainChar/burritoBison", hero => Collider(hero, 72) },
		{ "enemies/01_base/basic1", gummy => Gummy(gummy).isGroundEnemy = true },
		{ "enemies/01_base/flyingBasic1", gummy => Gummy(gummy) },
		{ "enemies/01_base/police", gummy => { BasicEnemy police = Gummy(gummy); police.isGroundEnemy = police.isPolice = true; } },
		{ "Doors/Door1", door => door.GetComponent<Door>() }, { "Doors/Door2", door => door.GetComponent<Door>() },
		{ "Doors/Door3", door => door.GetComponent<Door>() }, { "Doors/Door4", door => door.GetComponent<Door>() },
		{ "Doors/Door5", door => door.GetComponent<Door>() }, { "Doors/Door6", door => door.GetComponent<Door>() },
		{ "MainCharEffects/currency", coin => coin.GetComponent<Currency>() },
	};

	/// <summary>The prefab's collider, as the content would have it (a placeholder's has no size).</summary>
	public static GameObject Collider(GameObject prefab, float radius)
	{
		FakeCollider collider = prefab.GetComponent<FakeCollider>();
		collider.radius = radius;
		collider.attachedRigidbody = prefab.transform;
		return prefab;
	}

	public static GameObject Collider(string path, float radius)
	{
		return Collider(Resources.Load<GameObject>(path), radius);
	}

	/// <summary>A gummy of the run: its collider on the enemies' layer.</summary>
	static BasicEnemy Gummy(GameObject prefab)
	{
		Collider(prefab, 60).layer = 10;
		return prefab.GetComponent<BasicEnemy>();
	}

	static void Build(string scene)
	{
		if (scenes.TryGetValue(scene, out Action<Transform> build))
		{
			build(GameObject.Find(scene).transform);
		}
	}

	/// <summary>The engine starts the game: BeforeSceneLoad methods, the first scene, AfterSceneLoad methods.</summary>
	public static void Start()
	{
		Host.sceneBuilder = Build;
		Host.RunLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad, typeof(Stub).Assembly);
		Build(firstScene);
		Host.RunLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad, typeof(Stub).Assembly);
	}

	/// <summary>
	/// The menu's play button (the menu isn't written): its page holds the menus' game state, and
	/// the button begins a session.
	/// </summary>
	public static void Play()
	{
		PuppetMaster.gameState = GameState.Generic;
		GameMaster.BeginSession();
	}

	/// <summary>What the splash shows: logo, bumper, video, promo, then ended.</summary>
	public static string SplashStage()
	{
		if (!splash)
		{
			return "ended";
		}
		if (splash.CNFakeAd.activeSelf)
		{
			return "promo";
		}
		if (splash.CNIntro.gameObject.activeSelf)
		{
			return "video";
		}
		return splash.JBKongIntro.GetComponent<GAFMovieClip>().isPlaying() ? "bumper" : "logo";
	}

	/// <summary>The promo screen is up and its close button has landed.</summary>
	public static bool PromoWaitsForTap()
	{
		return SplashStage() == "promo" && Mathf.Approximately(closer.position.y, closerRestY);
	}

	/// <summary>The pages up now, by name.</summary>
	public static List<string> PagesShown()
	{
		var shown = new List<string>();
		foreach (UIPage page in UnityEngine.Object.FindObjectsOfType<UIPage>())
		{
			if (page.isShown)
			{
				shown.Add(page.name);
			}
		}
		return shown;
	}
}
