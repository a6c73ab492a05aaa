/*
 * Plays a staged time-travel cutscene on the "TimeTravelCutscene" UI page. Cutscene hides the
 * new-game-plus shop and confirmation pages, shows the cutscene page, starts the heart clip, and
 * schedules the vignette renderers to be hidden and later shown again. The clip's "beginTravel"
 * event slows the heart's scroll and spin and then runs them in reverse. Its "shutdown" event
 * flashes the heart, pops the HeartShow/HeartHide objects and schedules the second stage. That
 * stage swaps the black page for a white flash and a comic strip, then fires "endCutscene" so its
 * listeners can clean up before they are removed.
 */
#pragma warning disable
using System;
using UnityEngine;
using DG.Tweening;

public class TimeTravelCutscene
{
	/// <summary>
	/// Children of the cutscene page, found on the first Cutscene call and reused on later runs;
	/// OnShutdown activates both, so Cutscene must have run first.
	/// </summary>
	private static GameObject heartShow;
	private static GameObject heartHide;
	/// <summary>
	/// Filled by HideVignettes and read by ShowVignette, so HideVignettes (delay 1) has to run
	/// before ShowVignette (delay 60).
	/// </summary>
	private static Renderer[] allRend;
	public static void Cutscene()
	{
		PuppetMaster.WaitToDo(delegate
		{
			AudioController.Play("PPG_SFX_Time_Travel_Cutscene");
		}, 1);
		UI.GetPage("sc_newGamePlusShop", true).Hide(true);
		UI.GetPage("pop_confirmNewGamePlus", true).Hide(true);
		UI.GetPage("black", true).Show();
		// The black page is shown but tweened to transparent black over zero seconds;
		// ShowTimeTravelCutscene2 sets its alpha back to 1 before hiding it.
		UI.Get("black", true).GetComponent<tk2dSprite>().DOSpriteColor(new Color(0f, 0f, 0f, 0f), 0f).SetDelay(0f);
		UIPage page = UI.GetPage("TimeTravelCutscene", true);
		page.Show();
		PuppetMaster.WaitToDo(new Action(HideVignettes), 1);
		PuppetMaster.WaitToDo(new Action(ShowVignette), 60);
		var heartScr = page.GetComponentInChildren<HeartTextureQuad>();
		heartScr.scrollSpeed = 0.5f;
		MovieClip heartMc = page.GetComponentInChildren<MovieClip>();
		heartMc.gotoAndPlay(0u);
		// The movie clip's "beginTravel" and "shutdown" events drive the rest of the cutscene;
		// they are listened to on the first run only, as the page's clip keeps its listeners.
		if (heartHide == null)
		{
			heartMc.Listen("beginTravel", new Action(OnBeginTravel));
			heartMc.Listen("shutdown", new Action(OnShutdown));
		}
		// Pink tint for the heart sprite; OnShutdown tweens it back to white as the flash.
		heartMc.GetComponentInChildren<tk2dSprite>().color = new Color(1f,0.7254902f,0.9411765f,1f);
		if (heartHide == null)
		{
			heartHide = page.transform.Find("HeartHide").gameObject;
		}
		// Both heart objects start each run inactive and stay hidden until OnShutdown.
		heartHide.SetActive(false);
		if (heartShow == null)
		{
			heartShow = page.transform.Find("HeartShow").gameObject;
		}
		heartShow.SetActive(false);
	}
	private static void HideVignettes()
	{
		UIPage page = UI.GetPage("TimeTravelCutscene");

		allRend = new Renderer[4];
		allRend[0] = page.transform.Find("Now you dont1").GetComponent<Renderer>();
		allRend[1] = page.transform.Find("Now you dont2").GetComponent<Renderer>();
		allRend[2] = page.transform.Find("Now you dont3").GetComponent<Renderer>();
		allRend[3] = page.transform.Find("Now you dont4").GetComponent<Renderer>();

		int i = allRend.Length;
		// Counts i down from 4, so the body runs for indices 3, 2, 1 and 0.
		while (i-- > 0)
		{
			allRend[i].enabled = false;
		}
	}
	private static void ShowVignette()
	{
		int i = allRend.Length;
		while (i-- > 0)
		{
			allRend[i].enabled = true;
		}
	}
	private static void OnBeginTravel()
	{
		float newSpeed = 0f;
		float rewindSpeed = -30f;
		float newRot = 0f;
		float rewindSpeedR = 1f;

		var heartTexture = UI.GetPage("TimeTravelCutscene").GetComponentInChildren<HeartTextureQuad>();
		var heartRotate = UI.GetPage("TimeTravelCutscene").GetComponentInChildren<Rotate>();

		// After a 3 s delay the scroll speed eases to 0 over 1 s with an elastic overshoot, then
		// after 0.5 s more accelerates to -30 over 4.5 s, so the texture scrolls backwards.
		DOTween.To(() => heartTexture.scrollSpeed, x => heartTexture.scrollSpeed = x, newSpeed, 1f).SetDelay(3f).SetEase(Ease.OutElastic, 8f)
		.OnComplete(delegate
		{
			DOTween.To(() => heartTexture.scrollSpeed, x => heartTexture.scrollSpeed = x, rewindSpeed, 4.5f).SetDelay(0.5f).SetEase(Ease.InQuad);
		});
		// The spin follows the same pattern: it drops to 0 over 1.25 s, then after 0.5 s rises to
		// 1 over 4.5 s.
		DOTween.To(() => heartRotate.rotateSpeed, x => heartRotate.rotateSpeed = x, newRot, 1.25f).SetDelay(3f)
		.OnComplete(delegate
		{
			DOTween.To(() => heartRotate.rotateSpeed, x => heartRotate.rotateSpeed = x, rewindSpeedR, 4.5f).SetDelay(0.5f).SetEase(Ease.InCirc);
		});
	}
	private static void OnShutdown()
	{
		UI.GetPage("TimeTravelCutscene").GetComponentInChildren<MovieClip>().GetComponentInChildren<tk2dSprite>().DOColor(new Color(1f, 1f, 1f, 1f), 0.15f);

		var heartTexture = UI.GetPage("TimeTravelCutscene").GetComponentInChildren<HeartTextureQuad>();
		heartShow.SetActive(true);
		heartHide.SetActive(true);
		// heartHide starts at 2.5x size and shrinks to nothing over 0.3 s after a 0.08 s delay.
		heartHide.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
		heartHide.transform.DOScale(0f, 0.3f).SetEase(Ease.OutCubic).SetDelay(0.08f);

		// The second stage is registered under the id "continueTimeTravel" with a delay of 48.
		PuppetMaster.WaitToDo(new Action(ShowTimeTravelCutscene2), 48, "continueTimeTravel");
	}
	/// <summary>
	/// Spawns a recipe piece at the characters group and drives it outward every update until
	/// "endCutscene" destroys it; i makes each piece's update key unique.
	/// </summary>
	private static void SpawnARecipePieceForCutscene(int i)
	{
		Transform characters = UI.GetPage("TimeTravelCutscene").transform.Find("peopleGroup/characters (2)");
		// Converting to Vector2 drops z, so the piece flies in the screen plane, away from the
		// camera's centre.
		Vector2 direction = (characters.position - UI.camera.transform.position).normalized;
		GameObject recipePiece = Puppet.instantiate("recipe_piece");
		recipePiece.transform.position = characters.transform.position + new Vector3(0f, 0f, .1f);
		// The int overload of Random.Range excludes its upper bound, so speed is a whole number
		// from 5 to 11.
		float speed = UnityEngine.Random.Range(5, 12);
		PuppetMaster.SetUpdate(delegate
		{
			// Passing null as relativeTo moves the piece in world space.
			recipePiece.transform.Translate((Vector3)(direction * speed), null);
		}, "updatePiece" + i);
		Master.caller.Listen("endCutscene", delegate
		{
			GameObject.Destroy(recipePiece);
			PuppetMaster.SetUpdate(null, "updatePiece" + i);
		});
	}
	private static void ShowTimeTravelCutscene2()
	{
		// Restores full opacity on the black sprite, undoing the transparent tween from Cutscene.
		UI.Get("black", true).GetComponent<tk2dSprite>().color = new Color(0f, 0f, 0f, 1f);
		UI.GetPage("black").Hide();
		UI.GetPage("WhiteFlash3").Show();

		UI.GetPage("comicStrip_begin2").Show();
		UI.GetPage("sc_newGamePlusShop").Hide(true);
		UI.GetPage("pop_confirmNewGamePlus").Hide(true);

		UI.GetPage("TimeTravelCutscene").Hide();
		// Firing first lets each piece's listener destroy it and clear its update; cancelling
		// afterwards stops the listeners from piling up across runs.
		Master.caller.Call("endCutscene");
		Master.caller.CancelListen("endCutscene");
	}
}
