// The host's part of a launch: what the engine does when the game starts, then frames.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine("[" + type + "] " + text);
		Host.RunLoadMethods(RuntimeInitializeLoadType.BeforeSceneLoad, typeof(Puppet).Assembly);
		Host.RunLoadMethods(RuntimeInitializeLoadType.AfterSceneLoad, typeof(Puppet).Assembly);
		Host.Step(60);
		Console.WriteLine("Stepped " + Time.frameCount + " frames.");
		return 0;
	}
}
