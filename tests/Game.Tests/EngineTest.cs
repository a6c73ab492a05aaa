using System;
using System.Collections;
using System.Reflection;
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
		// The messages and the counts that a process keeps start empty, as in a new one, and the
		// random numbers start from the same seed whatever ran before.
		UnityEngine.Random.InitState(12345);
		Fresh(typeof(Caller));
		Fresh(typeof(NotificationStar));
		// The game's messages, which a session's end empties, hold no listener of an earlier test's run.
		PuppetMaster.gameCaller.Destroy();
	}

	/// <summary>Collections emptied, other fields at their type's default (which each of these starts with).</summary>
	protected static void Fresh(Type type)
	{
		foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			object value = f.GetValue(null);
			if (value is IDictionary || value is IList && !(value is Array))
			{
				(value as IDictionary)?.Clear();
				(value as IList)?.Clear();
			}
			else if (!f.IsLiteral && !f.IsInitOnly)
			{
				f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
		}
		foreach (Type nested in type.GetNestedTypes(BindingFlags.NonPublic))
		{
			Fresh(nested);
		}
	}

	public void Dispose()
	{
		Host.Reset();
	}
}
