/*
 * Round-trips saved components through SaveObject. Values must come back from a named load and
 * from the save string, and New Game, CopyTo and Delete must act on the named save. Each custom
 * serializer must write its text form and read it back. The constructor registers those
 * serializers before initializing the store, for every test, and Host.Reset sits between writing
 * and reading so that the values checked come from the load.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>A saved component holding one field of each type SaveObjectCustomSerializations registers.</summary>
public class SavedValues : MonoBehaviour
{
	public HashSet<string> set;
	public Vector2 v2;
	public Vector3 v3;
	public Vector4 v4;
	public ObscuredInt i;
	public ObscuredFloat f;
	public ObscuredBool b;
	public ObscuredLong l;
}

public class SaveTests : EngineTest
{
	public SaveTests()
	{
		SaveObjectCustomSerializations.Setup();
		SaveObject.Initialize("_test_", "1");
	}

	[Fact]
	public void ProgressAndSettingsComeBackFromANewLoadAndFromTheSaveString()
	{
		// Deleting first starts the save empty, whatever earlier tests left under ann.
		SaveObject.Delete("ann");
		SaveObject.Load("ann");
		Progress p = SaveObject.Get<Progress>();
		// 12345678901 exceeds int's range, so golds has to keep a long.
		p.golds = 12345678901L;
		p.launchPower = 7;
		p.bestDistanceRift = 12.5f;
		p.isBarrelUnlocked = true;
		p.unlockedMods.Add("a");
		p.activeMods.Add("b");
		p.doors.Add(new[] { new long[] { 1, 3 } });
		p.discounts["glove"] = new List<float> { 0.5f };
		SaveObject.Get<Times>().flashSold.Add("noad");
		SaveObject.Get<Settings>().language = 3;
		SaveObject.Save();
		// The same values are checked twice: from the named save after a reset, then from the text
		// that GetSaveString returned.
		string text = SaveObject.GetSaveString();

		Host.Reset();
		SaveObject.Load("ann");
		AssertLoaded();
		Host.Reset();
		SaveObject.LoadFromString(text);
		AssertLoaded();
	}

	static void AssertLoaded()
	{
		Progress p = SaveObject.Get<Progress>();
		Assert.Equal(12345678901L, (long)p.golds);
		Assert.Equal(7, (int)p.launchPower);
		Assert.Equal(12.5f, (float)p.bestDistanceRift);
		Assert.True(p.isBarrelUnlocked);
		Assert.Equal(new[] { "a" }, p.unlockedMods);
		Assert.Equal(new[] { "b" }, p.activeMods);
		Assert.Equal(3, p.doors[0][0][1]);
		Assert.Equal(0.5f, p.discounts["glove"][0]);
		Assert.Contains("noad", SaveObject.Get<Times>().flashSold);
		Assert.Equal(3, SaveObject.Get<Settings>().language);
	}

	[Fact]
	public void NewGameKeepsSettingsAndCopyDeleteAndInitializeActOnTheNamedSave()
	{
		SaveObject.Delete("");
		// Initialize returns true right after the delete, and false once a save exists, which it
		// then loads with golds 50.
		Assert.True(SaveObject.Initialize("_test_", "1"));
		SaveObject.Load("");
		SaveObject.Get<Progress>().golds = 50;
		SaveObject.Get<Settings>().language = 2;
		SaveObject.Save();
		Host.Reset();
		Assert.False(SaveObject.Initialize("_test_", "1"));
		Assert.Equal(50, (long)SaveObject.Get<Progress>().golds);

		// copy gets the save before NewGame, which resets golds and characters to burritoBison
		// alone, keeps language 2 and stays on the unnamed save.
		SaveObject.CopyTo("copy", "");
		SaveObject.Get<Progress>().characters.Add("other");
		SaveObject.NewGame();
		Assert.Equal(0, (long)SaveObject.Get<Progress>().golds);
		Assert.Equal(new[] { "burritoBison" }, SaveObject.Get<Progress>().characters);
		Assert.Equal(2, SaveObject.Get<Settings>().language);
		Assert.Equal("", SaveObject.saveName);

		SaveObject.Load("copy");
		Assert.Equal(50, (long)SaveObject.Get<Progress>().golds);
		// After Delete, loading copy finds a fresh save with golds 0.
		SaveObject.Delete("copy");
		SaveObject.Load("copy");
		Assert.Equal(0, (long)SaveObject.Get<Progress>().golds);
	}

	[Fact]
	public void EachRegisteredPairWritesItsTypeAndReadsItBack()
	{
		SaveObject.Load("values");
		SavedValues v = SaveObject.Get<SavedValues>();
		v.set = new HashSet<string> { "x", "y" };
		v.v2 = new Vector2(1, 2.5f);
		v.v3 = new Vector3(1, 2, -3);
		v.v4 = new Vector4(1, 2, 3, 4);
		v.i = 42;
		v.f = 0.25f;
		v.b = false;
		v.l = 9000000000L;
		SaveObject.Save();

		// The save string is JSON keyed by component name: v3 is written as 1|2|-3, the
		// ObscuredInt as its decimal 42 and a false ObscuredBool as f.
		JsonNode saved = JsonNode.Parse(SaveObject.GetSaveString())["SavedValues"];
		Assert.Equal(SaveObjectCustomSerializations.HashSetStringSerialize(v.set), (string)saved["set"]);
		Assert.Equal("1|2|-3", (string)saved["v3"]);
		Assert.Equal("42", (string)saved["i"]);
		Assert.Equal("f", (string)saved["b"]);

		Host.Reset();
		SaveObject.Get<SavedValues>();
		SaveObject.Load("values");
		SavedValues back = SaveObject.Get<SavedValues>();
		Assert.Equal(v.set, back.set);
		Assert.Equal(v.v2, back.v2);
		Assert.Equal(v.v3, back.v3);
		Assert.Equal(v.v4, back.v4);
		Assert.Equal(42, (int)back.i);
		Assert.Equal(0.25f, (float)back.f);
		Assert.False(back.b);
		Assert.Equal(9000000000L, (long)back.l);
	}

	[Fact]
	public void SaveWritesOnlyALoadedSaveOutsideDebugModeThenTellsOnSave()
	{
		SaveObject.Delete("dbg");
		Host.Reset();
		int told = 0;
		SaveObject.OnSave = () => told++;
		// Of the two Save calls, one before any Load and one in debug mode, neither stores golds
		// 5, and OnSave runs once in all.
		SaveObject.Save();
		SaveObject.Load("dbg");
		SaveObject.Get<Progress>().golds = 5;
		SaveObject.BeginDebugMode();
		SaveObject.Save();
		SaveObject.OnSave = null;
		Assert.Equal(1, told);
		SaveObject.Load("dbg");
		Assert.Equal(0, (long)SaveObject.Get<Progress>().golds);
	}

	[Fact]
	public void TextThatIsNotASaveThrowsAndLeavesTheLoadedSaveWhileALoadTellsSaveUpdated()
	{
		int updates = 0;
		Caller.instance.Listen("SaveUpdated", () => updates++);
		// Each Load raises SaveUpdated once; the malformed text throws without raising it again or
		// replacing golds 9.
		SaveObject.Load("ann");
		Assert.Equal(1, updates);
		SaveObject.Get<Progress>().golds = 9;
		Assert.ThrowsAny<System.Exception>(() => SaveObject.LoadFromString("{not a save"));
		Assert.Equal(9, (long)SaveObject.Get<Progress>().golds);
		Assert.Equal(1, updates);
	}
}
