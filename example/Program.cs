// The host's part of a launch: the engine starts the game (Launch), then runs frames; the player
// taps once when the promo screen waits for it, then plays a run: the menu's play button, a tap
// to launch the hero, a tap to stomp now and then, until the round ends into the debrief. Prints
// what the program reports.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine("[" + type + "] " + text);
		Console.WriteLine(PlayerPrefs.HasKey("_save_") ? "[host] a save is kept from an earlier launch" : "[host] no save yet: first launch");
		Launch.Start();
		var pages = new List<string>();
		int events = 0;
		string stage = null;
		bool tapped = false;
		for (int frame = 0; frame < 60 * 60 && !pages.Contains("black"); frame++)
		{
			Host.Step();
			if (Launch.SplashStage() != stage)
			{
				stage = Launch.SplashStage();
				Console.WriteLine("[host] " + Time.time.ToString("0.00") + " s: splash " + stage);
			}
			if (!tapped && Launch.PromoWaitsForTap())
			{
				Console.WriteLine("[host] " + Time.time.ToString("0.00") + " s: the player taps the screen");
				Host.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
				tapped = true;
			}
			foreach (string page in Launch.PagesShown().Except(pages).ToArray())
			{
				Console.WriteLine("[page] " + page + " shown");
				pages.Add(page);
			}
			var analytics = KongregateAPI.GetAPI().Analytics.events;
			for (; events < analytics.Count; events++)
			{
				Console.WriteLine("[analytics] " + analytics[events].Key + " " + string.Join(", ", analytics[events].Value.Select(f => f.Key + "=" + f.Value)));
			}
		}
		Console.WriteLine("[host] save " + (SaveObject.isAvailable ? "loaded" : "not loaded") + "; " + Time.frameCount + " frames, " + Host.errors.Count + " errors");
		bool debrief = pages.Contains("black") && PlayARun();
		Console.WriteLine("[host] " + Time.frameCount + " frames, " + Host.errors.Count + " errors");
		return debrief && Host.errors.Count == 0 ? 0 : 1;
	}

	/// <summary>The player's part of a run; tells whether the round ended into the debrief.</summary>
	static bool PlayARun()
	{
		Console.WriteLine("[host] the player presses play");
		Launch.Play();
		if (!Host.StepUntil(() => MainChar.instance != null, 60))
		{
			return false;
		}
		MainChar hero = MainChar.instance;
		Host.Step(30);
		Console.WriteLine("[host] " + Time.time.ToString("0.00") + " s: the player taps: the hero is launched");
		Host.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
		for (int frame = 1; frame <= 60 * 120 && !hero.debriefing; frame++)
		{
			Host.Step();
			if (frame % 90 == 0 && hero.vY < 0 && !hero.isDead)
			{
				Console.WriteLine("[host] " + Time.time.ToString("0.00") + " s: the player taps: a stomp");
				Host.Tap(new Vector2(Screen.width / 2, Screen.height / 2));
			}
			if (frame % 60 == 0 || hero.debriefing)
			{
				Console.WriteLine("[run] " + Time.time.ToString("0.00") + " s: distance " + GameHelper.instance.distance + ", speed " + hero.generalSpeed.ToString("0.0") + ", height " + hero.y.ToString("0") + ", cash " + GameMaster.playerStats.killMoney + ", " + (hero.isDead ? "stopped" : hero.stomping ? "stomping" : "flying"));
			}
		}
		Console.WriteLine("[run] the round " + (hero.debriefing ? "ended into the debrief" : "did not end") + ": distance " + GameHelper.instance.distanceTotal + ", cash " + GameMaster.playerStats.killMoney);
		return hero.debriefing;
	}
}
