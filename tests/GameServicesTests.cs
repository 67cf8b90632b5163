/*
 * Checks Play Games sign-in, the leaderboard and achievements through GameCenterHandler, and the
 * DebugLogging outputs: an on-screen console drawn with GUI, the engine log, or nothing. Each test
 * resets the engine and builds the scene first. It then reads EngineHost.Log, GUI.drawn or
 * PlayGamesPlatform.Progress.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameServicesTests
{
	static void Start()
	{
		EngineHost.Reset();
		Scene.Build();
		EngineHost.Frame();
	}

	[Fact]
	public void LeaderboardOpensAfterSignIn()
	{
		Start();
		Assert.True(EngineHost.Click("Leaderboard"));
		EngineHost.Frame();
		// Sign-in is logged before the leaderboard UI opens.
		Assert.Equal(new[] { "Signed in to Play Games", "Play Games leaderboard UI: YOUR_LEADERBOARD_ID" },
			EngineHost.Log.Where(l => l.Contains("Play Games")));
	}

	[Fact]
	public void OnScreenConsoleTakesALineARowPrunesOldestAndColoursByType()
	{
		Start();
		Screen.SetResolution(1080, 220, true); // (220 - 2 * 10 padding) / 20 per line = 10 rows
		var logger = new DebugLogging(DebugLogging.DebugTypes.OnScreen);
		for (int i = 0; i < 9; i++) logger.Log("row" + i);
		// The two-line warning makes twelve lines in all; ten rows keep the newest ten, so row0
		// and row1 are pruned.
		logger.LogWarning("warn a\nwarn b");
		logger.LogError("bad");
		EngineHost.Frame();

		var rows = GUI.drawn;
		Assert.Equal(new[] { "row2", "row3", "row4", "row5", "row6", "row7", "row8", "warn a", "warn b", "bad" }, rows.Select(r => r.text));
		// Each row's y is the 10 padding plus 20 per earlier row, e.g. 10, 30, 50.
		Assert.Equal(Enumerable.Range(0, 10).Select(i => 10f + 20 * i), rows.Select(r => r.rect.y));
		Assert.All(rows.Take(7), r => Assert.Equal(Color.white, r.color));
		Assert.All(rows.Skip(7).Take(2), r => Assert.Equal(Color.yellow, r.color));
		Assert.Equal(Color.red, rows[9].color);
		// On-screen lines do not also go to the engine log.
		Assert.DoesNotContain(EngineHost.Log, l => l.Contains("row"));
	}

	[Fact]
	public void SignInRunsOncePerRunAndAchievementsReportFullProgress()
	{
		Start();
		// A second handler component still leaves just one sign-in.
		new GameObject("SecondHandler").AddComponent<GameCenterHandler>();
		EngineHost.Frame();
		Assert.Single(EngineHost.Log, "Signed in to Play Games");

		GameCenterHandler.UnlockAchievement("first_swing");
		Assert.Equal(("first_swing", 100.0), PlayGamesPlatform.Progress.Single());
		Assert.Contains("Achievenemt unlocked: True", EngineHost.Log);
	}

	[Fact]
	public void CrossPromoLoggingGoesOnScreenToTheLogOrNowhere()
	{
		EngineHost.Reset();
		Scene.Build();
		// The loader's logger is swapped before its first frames, so its load message goes to the
		// screen.
		EngineHost.SetField(Object.FindObjectOfType<CrossPromoBundleLoader>(), "logging", new DebugLogging(DebugLogging.DebugTypes.OnScreen));
		EngineHost.Frame(2);
		Assert.Contains(GUI.drawn, r => r.text.StartsWith("[CROSSPROMO] Loaded default bundle"));
		Assert.DoesNotContain(EngineHost.Log, l => l.Contains("CROSSPROMO"));

		new DebugLogging(DebugLogging.DebugTypes.Console).LogWarning("to log");
		new DebugLogging(DebugLogging.DebugTypes.None).LogError("dropped");
		EngineHost.Frame();
		Assert.Equal("Warning: to log", EngineHost.Log.Last());
		Assert.DoesNotContain(GUI.drawn, r => r.text.Contains("to log") || r.text.Contains("dropped"));
	}
}
