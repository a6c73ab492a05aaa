/*
 * Checks that Escape hides a shown page holding an active UIReactionReturn child set to HideMe and
 * leaves the other pages as they were, that a held key sends it only once, and that with no such
 * page up a press changes no page.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BackKeyTests : LaunchTest
{
	[Fact]
	public void TheBackKeyClosesThePageUpThatReturnsAndShowsWhatIsUnder_ElseChangesNothing()
	{
		ToBlackPage();
		UIPage options = UI.GetPage("pop_options", true);
		options.Show(true);
		var back = new GameObject("back");
		back.SetActive(false);
		back.transform.SetParent(options.transform);
		back.AddComponent<UIReactionReturn>().function = "HideMe";
		back.SetActive(true);
		// The pages expected after the key: everything shown now except the options page.
		List<string> under = Launch.PagesShown();
		under.Remove("pop_options");

		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.False(options.isShown);
		Assert.Equal(under, Launch.PagesShown());
		Assert.Contains("black", under);

		// Held, the key sends nothing more.
		options.Show(true);
		Host.Step(3);
		Assert.True(options.isShown);
		options.Hide(true);
		Host.ReleaseKey(KeyCode.Escape);
		Host.Step();

		Host.PressKey(KeyCode.Escape);
		Host.Step(3);
		Assert.Equal(under, Launch.PagesShown());
		Assert.Empty(Host.errors);
	}
}
