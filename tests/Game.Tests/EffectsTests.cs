/*
 * Runs the launched game through the host frame by frame to check effects: the new game plus lever
 * in the shop, particle bursts, a door's lamps and a page's shade. TimeTravelTests move a touch
 * around the lever's shaft and check that a full pull asks to confirm, that confirming resets
 * money but keeps candy dust, overclock level, bought items and achievements, and that a short
 * pull springs back. ParticleBurstTests build bursts from new objects or loaded prefabs, then step
 * frames while tracking the lowest height and the upward speed near the ground to see bounces.
 * Each test ends by checking that the host logged no error.
 */
using System.Linq;
using Chronos;
using GAF.Core;
using UnityEngine;
using Xunit;

public class TimeTravelTests : LaunchTest
{
	/// <summary>
	/// Both set by ToShop; Drag aims the touch around the shaft's pivot.
	/// </summary>
	TimeTravelHandle lever;
	Transform shaft;

	/// <summary>The new game plus shop, with its lever, in a launched game.</summary>
	void ToShop()
	{
		ToBlackPage();
		// The UI camera as its scene sets it: orthographic, a unit a pixel.
		UI.camera.orthographic = true;
		UI.camera.orthographicSize = Screen.height / 2;
		UI.camera.transform.position = new Vector3(0, 0, -10);
		// The menus run in the generic state, as their pages' reactions set it.
		PuppetMaster.gameState = GameState.Generic;
		UIPage shop = UI.GetPage("sc_newGamePlusShop", true);
		shop.Show(true);
		lever = shop.transform.Find("timeTravelHandle").gameObject.AddComponent<TimeTravelHandle>();
		shaft = lever.transform.Find("shaft");
	}

	/// <summary>The finger on the lever's side, at that angle of the shaft; the lever's button holds it.</summary>
	void Drag(float angle, int frames)
	{
		// The point lies 200 units from the shaft's pivot in the direction the shaft takes at that
		// angle; at 330, up turned by 330 degrees about z puts it about (100, 173) from the pivot.
		Vector3 world = shaft.position + Quaternion.Euler(0, 0, angle) * Vector3.up * 200f;
		// The viewport runs 0 to 1 across the view, so scaling by the screen size gives the pixel
		// that the touch lands on.
		Vector3 v = UI.camera.WorldToViewportPoint(world);
		Host.Touch(new Vector2(v.x * Screen.width, v.y * Screen.height));
		Host.Step(frames);
	}

	[Fact]
	public void PullingTheLeverDownAsksToConfirm_ConfirmingStartsANewGamePlusAndPlaysTheCutsceneToItsEnd()
	{
		ToShop();
		// Values set before the new game to see which are reset: golds must come back as 0, while
		// candy dust and overclock level stay.
		Progress p = SaveObject.Get<Progress>();
		p.golds = 5000;
		p.candyDust = 40;
		p.overclockLevel = 2;
		// What was bought with money, and a finished achievement, are the player's.
		SaveObject.Get<KongStats>().dc = true;
		SaveObject.Get<KongStats>().nP = 2;
		// Finishes achiev_08 beforehand so the test can check it survives the new game.
		MissionMaster2.Call("storyCompleted");
		Assert.Equal(Mission2State.finished, MissionMaster2.Get("achiev_08_title").state);
		// At rest the shaft stands at 330 degrees.
		Assert.Equal(330f, shaft.eulerAngles.z, 1);

		Drag(330, 1);
		lever.BeginHandle();
		// The finger goes on to 200 degrees, but the shaft ends at 216, so the lever travels no
		// further than that, and the pull brings up the confirm popup.
		Drag(200, 40);
		Assert.Equal(216f, shaft.eulerAngles.z, 1);
		Assert.Contains("pop_confirmNewGamePlus", Launch.PagesShown());

		// The cutscene's page as its art has it: the spinning heart, and the clip in which the
		// travel begins, then the machine shuts down.
		Transform cutscene = UI.GetPage("TimeTravelCutscene", true).transform;
		HeartTextureQuad heart = cutscene.Find("heart").GetComponent<HeartTextureQuad>();
		Rotate spin = cutscene.Find("heart").GetComponent<Rotate>();
		var clip = cutscene.Find("heartClip").GetComponent<GAFMovieClip>();
		cutscene.Find("heartClip").GetComponent<MovieClip>();
		cutscene.Find("heartClip/light").GetComponent<tk2dSprite>();
		// The clip's length and its named events at frames 30 and 290 are set before confirming,
		// so the cutscene meets them as it plays.
		clip.frameCount = 300;
		clip.frameEvents.Add(new GAFFrameEvent { frame = 30, name = "beginTravel" });
		clip.frameEvents.Add(new GAFFrameEvent { frame = 290, name = "shutdown" });
		FPI.inst.ConfirmNewGame(null);
		Host.Step(60);
		Assert.Contains("TimeTravelCutscene", Launch.PagesShown());
		Assert.DoesNotContain("pop_confirmNewGamePlus", Launch.PagesShown());
		// StepUntil reports whether the condition held within the frame limit, here 720 frames, 12
		// seconds at 60 frames a second.
		Assert.True(Host.StepUntil(() => Launch.PagesShown().Contains("comicStrip_begin2"), 60 * 12));
		Assert.DoesNotContain("TimeTravelCutscene", Launch.PagesShown());

		// Fetched again rather than reusing p, so the checks read whatever object the save holds
		// after the new game.
		p = SaveObject.Get<Progress>();
		Assert.Equal(0, (long)p.golds);
		Assert.Equal(1, p.ngp);
		Assert.Equal(40, (long)p.candyDust);
		Assert.Equal(2, (int)p.overclockLevel);
		Assert.True(SaveObject.Get<KongStats>().dc);
		Assert.Equal(2, (int)SaveObject.Get<KongStats>().nP);
		Assert.Equal(Mission2State.finished, MissionMaster2.Get("achiev_08_title").state);
		Assert.Equal(Mission2State.finished, MissionMaster2.Get("achiev_17_title").state);
		Assert.Contains("achiev_17_title", SaveObject.Get<MissionSave>().finishedIds);
		Assert.Equal(-30f, heart.scrollSpeed);
		Assert.Equal(1f, spin.rotateSpeed);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ReleasedAboveItsTippingPointTheLeverSpringsBackToTheTop()
	{
		ToShop();
		Drag(330, 1);
		lever.BeginHandle();
		// Stopped at 265, within 10 degrees of the finger and short of the 216 reached by a full
		// pull.
		Drag(265, 20);
		Assert.InRange(shaft.eulerAngles.z, 255f, 275f);
		// Both the lever's handling and the host's touch end before the 90 frames in which the
		// lever must get back to 330.
		lever.EndHandle();
		Host.Release();
		Host.Step(90);
		Assert.Equal(330f, shaft.eulerAngles.z, 1);
		Assert.DoesNotContain("pop_confirmNewGamePlus", Launch.PagesShown());
		Assert.Empty(Host.errors);
	}
}

public class ParticleBurstTests : LaunchTest
{
	/// <summary>
	/// Makes a named child at a local x, y under the parent and adds the particle type to it.
	/// </summary>
	static T Part<T>(string name, Transform parent, float x, float y) where T : BaseParticle
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	[Fact]
	public void AnExplosionTiltsItsFeathersBouncesItsPiecesOffTheGroundAndPoolsItselfOnceAllAreOut()
	{
		// A fixed seed makes Random's draws the same on each run, so the tracked numbers repeat.
		Random.InitState(3);
		// The scroll speed the helper reads from the hero (both asleep here: no run around them).
		var hero = new GameObject("hero");
		hero.SetActive(false);
		GameHelper.instance = hero.AddComponent<GameHelper>();
		MainChar.instance = hero.AddComponent<MainChar>();
		MainChar.instance.generalSpeed = 20;
		Transform ground = new GameObject("ground").transform;
		ground.position = new Vector3(0, -100, 0);
		// The ground at y = -100 is registered as a collider, the height that pieces must bounce
		// off.
		UnityParticleExplosion.allColliders.Add(ground);

		// The burst's prefab: a feather and a piece around its centre.
		var prefab = new GameObject("burst");
		prefab.AddComponent<Timeline>();
		prefab.AddComponent<Puppet>();
		Part<FeatherParticle>("feather", prefab.transform, -10, 10);
		Part<PhysicalParticle>("piece", prefab.transform, 10, 10);
		var model = prefab.AddComponent<NormalParticleExplosion>();
		model.explosionStrengthMin = 20;
		model.explosionStrengthMax = 30;

		var burst = Puppet.instantiate(prefab).GetComponent<NormalParticleExplosion>();
		burst.explode(Vector3.zero);
		var feather = burst.GetComponentInChildren<FeatherParticle>();
		var piece = burst.GetComponentInChildren<PhysicalParticle>();
		float lowest = 0, tilt = 0, bounce = 0;
		// Over 40 frames this records the piece's lowest y, the feather's largest tilt from
		// upright, and the piece's largest vY while below -50, which is its upward speed after
		// striking the ground.
		for (int i = 0; i < 40; i++)
		{
			Host.Step();
			lowest = Mathf.Min(lowest, piece.transform.position.y);
			tilt = Mathf.Max(tilt, Vector3.Angle(feather.transform.up, Vector3.up));
			bounce = Mathf.Max(bounce, piece.transform.position.y < -50 ? piece.vY : 0);
		}
		Assert.True(tilt > 45);
		// The feather ends below the ground: only the piece is held by it.
		Assert.True(feather.transform.position.y < -100);
		// The piece stops at the ground plus its size; a size of 8, say, would give -92.
		Assert.Equal(-100 + piece.size, lowest, 1);
		Assert.True(bounce > 10);

		// Once every particle is out, the burst is pooled under Puppet.pooledGOs, within 120
		// frames here.
		Assert.True(Host.StepUntil(() => burst.transform.parent == Puppet.pooledGOs, 120));
		Assert.True(feather.isOut && piece.isOut);
		Assert.Empty(Host.errors);
		// allColliders is static and shared, so the ground is taken out again at the end.
		UnityParticleExplosion.allColliders.Clear();
	}

	[Fact]
	public void ABurstInARunBouncesItsPiecesOffTheRunsGround()
	{
		ToBlackPage();
		// The lambda adds components to the loaded prefabs before the run uses them.
		MainChar hero = Play(() =>
		{
			GameObject prefab = Resources.Load<GameObject>("enemies/02_particles/cashWalkerPart");
			prefab.AddComponent<Puppet>();
			Part<PhysicalParticle>("coin", prefab.transform, 10, 10);
			prefab.AddComponent<NormalParticleExplosion>().explosionStrengthMax = 20;
		});
		GameHelper.instance.spawnParticles(hero.transform, "enemies/02_particles/cashWalkerPart", 0, 30, 0, 4, false);
		var coin = Object.FindObjectOfType<PhysicalParticle>();
		float lowest = 0, bounce = 0;
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			lowest = Mathf.Min(lowest, coin.transform.position.y);
			// vY counts only within 100 units above the floor, so the largest value is the coin's
			// upward speed after a bounce.
			bounce = Mathf.Max(bounce, coin.transform.position.y < hero.floorY + 100 ? coin.vY : 0);
		}
		Assert.Equal(hero.floorY + coin.size, lowest, 1);
		Assert.True(bounce > 5);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ADoorBrokenLightsItsLampsWhileTheHeroIsInsideThenTheyGoOut()
	{
		ToBlackPage();
		SaveObject.Get<Progress>().chiliBomb = 0;
		MainChar hero = Play(() =>
		{
			GameObject door = Resources.Load<GameObject>("Doors/Door1");
			door.AddComponent<Puppet>();
			GameObject lamp = Resources.Load<GameObject>("Doors/lamp");
			lamp.AddComponent<tk2dSprite>();
			lamp.AddComponent<Puppet>();
			lamp.AddComponent<LightFlicker>();
			door.transform.Find("lamps").gameObject.AddComponent<SpawnLightFlickers>().toSpawn = lamp;
		});
		Tap();
		Host.Step(2);
		// Puts the run 4000 short of Level1.dLvl1, so a door comes up within 10 frames.
		GameHelper.instance.distance = Level1.dLvl1 - 4000;
		Assert.True(Host.StepUntil(() => Door.inst != null, 10));
		Transform lamps = Door.inst.transform.Find("lamps");
		int lit = 0;
		Assert.True(Host.StepUntil(() =>
		{
			// Until the hero is in the door, its speed is held at 150 and its vY at 0 each frame,
			// while lit keeps the most flickering lamps seen at once.
			hero.generalSpeed = hero.inDoor2 ? hero.generalSpeed : 150;
			hero.vY = 0;
			lit = Mathf.Max(lit, lamps.GetComponentsInChildren<LightFlicker>().Length);
			return LevelEventMonitor.numDoors == 1;
		}, 600));
		Assert.True(lit > 0);
		// Twenty frames later the lamps object is still active, but its flickers are gone and the
		// overall light is fully transparent.
		Host.Step(20);
		Assert.True(lamps.gameObject.activeInHierarchy);
		Assert.Empty(lamps.GetComponentsInChildren<LightFlicker>());
		Assert.Equal(0f, lamps.Find("overallLight").GetComponent<tk2dSprite>().color.a);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void APageWithAShadeLiftedHidesWithoutShowingTheShadeAgain()
	{
		ToBlackPage();
		UIPage page = UI.GetPage("pop_newFloor", true);
		var reaction = page.gameObject.AddComponent<UIReactionShade>();
		reaction.trigger = ReactionTrigger.ShowHide;
		reaction.shadingPage = Resources.Load<GameObject>("UI/shade").AddComponent<UIPage>();
		// Its item is the page, as its Awake sets it (a placeholder holds a class model).
		reaction.SetMyItem(page.gameObject);
		page.Show();
		Host.Step();
		// Single throws unless exactly one shown page's name starts with shade, so the page's
		// showing made exactly one shade.
		UIPage shade = Object.FindObjectsOfType<UIPage>().Single(p => p.isShown && p.name.StartsWith("shade"));
		Vector3 shaded = shade.transform.position;
		reaction.HideMe(false);
		Host.Step();
		Assert.False(shade.isShown);

		// Moving the page before it hides checks that hiding neither shows the lifted shade again
		// nor moves it.
		page.transform.position += new Vector3(300, 0, 0);
		page.Hide();
		Host.Step();
		Assert.False(shade.gameObject.activeSelf);
		Assert.Equal(shaded, shade.transform.position);
		Assert.Empty(Host.errors);
	}
}
