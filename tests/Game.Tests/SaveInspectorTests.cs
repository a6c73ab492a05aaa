/*
 * Drives the in-game save inspector through the recorded GUI controls, pressing and typing into
 * them and stepping frames, then checks what reaches the live save. The constructor asks for
 * Progress and Settings, removes any "copy" file, loads "inspected" with 5 golds and steps once so
 * the inspector has drawn its controls. The helpers look controls up by kind and text. Tests step
 * frames between a press and typing so the focus can settle first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveInspectorTests : EngineTest
{
	/// <summary>A loaded save with 5 golds, and the inspector on an object of the scene.</summary>
	public SaveInspectorTests()
	{
		SaveObjectCustomSerializations.Setup();
		SaveObject.Initialize("_test_", "1");
		SaveObject.Get<Progress>();
		SaveObject.Get<Settings>();
		// Deleting "copy" here means the file test's copy holds only what that test saves.
		SaveObject.Delete("copy");
		SaveObject.Load("inspected");
		SaveObject.Get<Progress>().golds = 5;
		new GameObject("inspector").AddComponent<SaveObjectIngameInspector>();
		Host.Step(1);
	}

	/// <summary>The control drawn right after a label: the field that edits what the label names.</summary>
	static GUI.Control After(string label)
	{
		// SkipWhile stops at the first Label with this text, and ElementAt(1) takes the control
		// right after it. A label drawn last throws.
		return GUI.controls.SkipWhile(c => c.kind != "Label" || c.text != label).ElementAt(1);
	}

	static GUI.Control Button(string text)
	{
		return GUI.controls.First(c => c.kind == "Button" && c.text == text);
	}

	static string[] Labels()
	{
		return GUI.controls.Where(c => c.kind == "Label").Select(c => c.text).ToArray();
	}

	static long golds { get { return SaveObject.Get<Progress>().golds; } }

	/// <summary>Types into the search field: the fields whose names hold the text are listed.</summary>
	static void Search(string text)
	{
		GUI.Press(After("Search"));
		Host.Step(1);
		GUI.Type(text);
		Host.Step(2);
	}

	[Fact]
	public void ListsTheSaveFieldsMatchingTheSearchAndAnEditReachesTheLiveSaveOnReturn()
	{
		Assert.Contains("launchPower", Labels());
		Search("GOLD");
		Assert.Contains("Progress", Labels());
		Assert.Contains("golds", Labels());
		Assert.DoesNotContain("launchPower", Labels());
		Assert.DoesNotContain("Settings", Labels());
		Assert.Equal("5", After("golds").text);

		// The inspector takes typing into a field once the focus has held for two passes.
		GUI.Press(After("golds"));
		Host.Step(3);
		GUI.Type("70");
		Host.Step(1);
		Assert.Equal("70", After("golds").text);
		// Until Return is pressed, the typed 70 lives only in the field; the save still holds 5.
		Assert.Equal(5, golds);
		Host.PressKey(KeyCode.Return);
		Host.Step(1);
		Assert.Equal(70, golds);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AKeyRenamedOntoAnotherIsRefusedAndAnEntryAddedToAListOfArraysIsAnEmptyOne()
	{
		Progress prog = SaveObject.Get<Progress>();
		prog.discounts["launchPower"] = new System.Collections.Generic.List<float> { 0.3f };
		prog.discounts["luck"] = new System.Collections.Generic.List<float> { 0.1f };
		Search("DISCOUNTS");
		GUI.Press(GUI.controls.First(c => c.kind == "TextField" && c.text == "luck"));
		Host.Step(3);
		GUI.Type("launchPower");
		Host.Step(1);
		Host.PressKey(KeyCode.Return);
		Host.Step(2);
		// Renaming "luck" onto the existing "launchPower" is refused, so both keys keep their
		// lists (0.3 and 0.1).
		Assert.Equal(0.3f, prog.discounts["launchPower"][0]);
		Assert.Equal(0.1f, prog.discounts["luck"][0]);

		Search("DOORS");
		GUI.Press(After("doors"));
		Host.Step(2);
		Assert.Empty(Host.errors);
		Assert.Empty(prog.doors[0]);
	}

	[Fact]
	public void SavesToTheTypedFileAndDeletingTheActiveFileResetsTheLiveSave()
	{
		GUI.Press(After("Selected File:"));
		Host.Step(1);
		GUI.Type("copy");
		Host.Step(1);
		GUI.Press(Button("Save to Selected File"));
		Host.Step(1);
		// Once the name is cleared the field shows "inspected" again, so the delete hits the
		// active file: golds reset to 0, while "copy" still loads 5.
		GUI.Type("");
		Host.Step(2);
		Assert.Equal("inspected", After("Selected File:").text);
		GUI.Press(Button("Delete Selected File"));
		Host.Step(1);
		Assert.Equal(0, golds);
		SaveObject.Load("copy");
		Assert.Equal(5, golds);
	}
}
