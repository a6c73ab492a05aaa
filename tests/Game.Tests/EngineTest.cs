using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, as a fresh launch of the engine would.</summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		PuppetMaster.gameState = GameState.Play;
	}

	public void Dispose()
	{
		Host.Reset();
	}
}
