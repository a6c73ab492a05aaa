// The host's part of a launch: the engine starts the game (Launch), then runs frames; the player
// taps once when the promo screen waits for it. Prints what the program reports.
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
		return pages.Contains("black") && Host.errors.Count == 0 ? 0 : 1;
	}
}
