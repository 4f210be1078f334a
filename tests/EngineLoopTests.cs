using UnityEngine;
using Xunit;

public class EngineLoopTests
{
	[Fact]
	public void InitloadLoadsTheMenuAfterAFifthOfASecondAndNotBefore()
	{
		Engine.Reset(null);
		Engine.Scenes = new[] { "init", "menu" };
		Engine.BuildScene = name => { if (name == "init") new GameObject("init").AddComponent<initload>(); };
		Engine.Load(0);
		Engine.Run(0.18f);
		Assert.Equal(0, Application.loadedLevel);
		Engine.Frame();
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
