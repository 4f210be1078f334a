using UnityEngine;
using Xunit;

public class HostTests
{
	[Fact]
	public void TheStartReachesTheMenuFromSceneZeroAndWakesItsScript()
	{
		Play.Fresh();
		Assert.Equal("init", Application.loadedLevelName);
		Play.Do("wait 1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal("Play", Play.Text("GUI/play_button/text"));
	}
}
