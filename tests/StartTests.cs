using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
	[Fact]
	public void GameStartsAtMainMenuAndPlayGoesToStartOfRound()
	{
		EngineHost.Reset();
		Scene.Build();
		EngineHost.Frame();
		Assert.True(GameObject.Find("MainMenu_UI").activeSelf);
		Assert.Null(GameObject.Find("SOR_UI"));

		Assert.True(EngineHost.Click("Play"));
		EngineHost.Frame(2);
		Assert.Equal(GameStates.SOR, GameController.currentState);
		Assert.NotNull(GameObject.Find("SOR_UI"));
		Assert.Null(GameObject.Find("MainMenu_UI"));
	}
}
