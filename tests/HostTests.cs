/*
 * Checks the start-up path: scene zero stays on init for about a fifth of a second, then the menu
 * loads and its play button text is set.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void TheStartWaitsAFifthOfASecondOnSceneZeroThenLoadsTheMenuAndWakesItsScript()
	{
		Play.Fresh();
		// At 0.18 s the init scene is still loaded, and at 0.2 s the menu has replaced it.
		Play.Do("wait 0.18");
		Assert.Equal("init", Application.loadedLevelName);
		Play.Do("wait 0.02");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal("Play", Play.Text("GUI/play_button/text"));
	}
}
