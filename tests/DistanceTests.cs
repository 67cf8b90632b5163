/*
 * Drives the built scene through EngineHost to check the distance bar and high-score marker, the
 * saved bests on the base camp, the challenge unlock countdown and death-count milestone events.
 * Start resets the shared engine state, can seed a saved unlock time, builds the scene and clicks
 * Play. Die taps to begin a round, forces a score, ends the round with Escape and clicks Next so
 * another round can follow.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DistanceTests
{
	static void Start(string unlock = null)
	{
		EngineHost.Reset();
		// Written before Scene.Build, so the scene is built with this unlock time already in the
		// prefs.
		if (unlock != null) PlayerPrefs.SetString("ChristmasUnlock", unlock);
		Scene.Build();
		EngineHost.Frame();
		EngineHost.Click("Play");
		EngineHost.Frame(2);
	}

	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	static void Die(float score = 0)
	{
		EngineHost.Tap();
		EngineHost.Frame();
		// The score is forced between starting and ending the round, so the end of round sees it;
		// Die(6000) relies on this for the score milestone.
		PlayerController.instance.score = score;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame(2);
		// A death that fails to end the round shows up here rather than as a missing Next button.
		Assert.Equal(GameStates.EOR, GameController.currentState);
		Assert.True(EngineHost.Click("Next"));
		EngineHost.Frame();
	}

	[Fact]
	public void RoundPastAMilestoneExtendsTheBarAndTheNextRoundMarksTheHighScore()
	{
		// The scene's milestone is 5 m, 50 in score units.
		Start();
		EngineHost.Tap();
		EngineHost.Frame(3);
		Assert.Equal("5m", Text("MaxDistance"));
		RectTransform marker = UnityEngine.Object.FindObjectOfType<Distance>().highScoreMarker;
		// Ten seconds of 0.1 s frames let the round pass the 50-unit milestone and end; a best
		// between 51 and 99 doubles the bar from 5m to 10m.
		EngineHost.Frame(100, 0.1f);
		Assert.Equal(GameStates.EOR, GameController.currentState);
		int best = PlayerPrefs.GetInt("HighScore");
		Assert.InRange(best, 51, 99);
		Assert.Equal("0m", Text("MinDistance"));
		Assert.Equal("10m", Text("MaxDistance"));
		Assert.False(marker.gameObject.activeSelf);

		EngineHost.Click("Next");
		EngineHost.Frame();
		EngineHost.Tap();
		EngineHost.Frame(2);
		Assert.Equal("10m", Text("MaxDistance"));
		Assert.True(marker.gameObject.activeSelf);
		// The bar now spans 0 to 100 score units, so a best of 72 puts the marker at 0.72.
		Assert.Equal(best / 100f, marker.anchorMin.x, 3);
		Assert.Equal(best.ToString(), Text("HighScoreText"));

		// The base camp shows the saved bests on the next start.
		EngineHost.Reset(false);
		Scene.Build();
		EngineHost.Frame();
		Assert.Equal(best.ToString(), Text("BestScore"));
		// Integer division turns a best of 72 into a distance of 7.
		Assert.Equal((best / 10).ToString(), Text("BestDistance"));
	}

	[Fact]
	public void UnlockTimerCountsDownToTheSavedTimeOrShowsZeros()
	{
		Start();
		EngineHost.Click("ChallengeButton");
		EngineHost.Frame(2);
		Assert.Equal("00:00:00", Text("UnlockTimer"));

		// Only the prefix is checked, since the seconds run down while frames pass.
		Start(DateTime.Now.AddHours(2).AddMinutes(30).AddSeconds(30).ToBinary().ToString());
		EngineHost.Click("ChallengeButton");
		EngineHost.Frame(2);
		Assert.StartsWith("02:30:", Text("UnlockTimer"));
	}

	[Fact]
	public void DeathsCountUpTo250AndSendTheirMilestonesOnce()
	{
		Start();
		Die();
		Die();
		PlayerPrefs.SetInt("monkey_Dies", 4);
		Die();
		PlayerPrefs.SetInt("monkey_Dies", 199);
		Die(6000);
		PlayerPrefs.SetInt("monkey_Dies", 250);
		Die(6000);
		Assert.Equal(250, PlayerPrefs.GetInt("monkey_Dies"));
		// Trace: deaths 1 and 2 send milestone 1 once; 4 to 5 sends milestone 5; 199 to 200 sends
		// 200 plus the 6000 score; at 250 the count stays and nothing repeats.
		Assert.Equal(new[] { "death_milestone_1", "death_milestone_5", "death_milestone_200", "score_milestone_6000" },
			AppsFlyer.Events.Where(e => e.Contains("milestone")));
	}
}
