using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void TappingTheSignStartsTheGame()
	{
		Play.Start();
		Assert.Contains("StartMenu/Label \"TAP TO START\"", Play.Screen);
		Play.Run("tap 640 300", "wait 1");
		Assert.Contains("PauseUI/PauseButton SpriteRenderer @ 640,666", Play.Screen);
		Assert.Contains("Music-Game", Play.Screen);
	}
}
