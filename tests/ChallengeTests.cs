/*
 * Checks the Floor Is Lava challenge screen: which levels can be entered, how finishing or leaving
 * one changes the saved progress, and which animation each level button plays. Progress is the
 * PlayerPrefs int FloorIsLavaChallenge, where finishing level one raises it from 1 to 2.
 * OpenLevels seeds it and its _lastViewedUnlock partner before the scene is built, then clicks
 * Play and opens the challenge screen.
 */
using System;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
	const string Pref = "FloorIsLavaChallenge";

	static void OpenLevels(int allowed = 1)
	{
		EngineHost.Reset();
		PlayerPrefs.SetInt(Pref, allowed);
		// The two start out equal, so no unlock is pending when the screen first opens.
		PlayerPrefs.SetInt(Pref + "_lastViewedUnlock", allowed);
		Scene.Build();
		EngineHost.Frame();
		EngineHost.Click("Play");
		EngineHost.Frame(2);
		Select();
	}

	static void Select()
	{
		Assert.True(EngineHost.Click("ChallengeButton"));
		EngineHost.Frame();
	}

	/// <summary>
	/// True when the level button's Animator was last told to play that state.
	/// </summary>
	static bool Plays(int id, string state) =>
		GameObject.Find("Level" + id).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	static void Enter(int id)
	{
		Assert.True(EngineHost.Click("Level" + id));
		EngineHost.Frame(2);
	}

	[Fact]
	public void FinishingLevelOneAllowsLevelTwoAndPlaysItsUnlockOnce()
	{
		OpenLevels();
		GameObject screen = GameObject.Find("ChallengeMode");
		Enter(1);
		Assert.Equal(GameStates.PLAYING, GameController.currentState);
		Assert.False(screen.activeSelf);
		Assert.Contains("UI_Select", AudioController.Heard);
		Assert.Equal(new DateTime(0).AddSeconds(5), AdManager.NextInterstitial);
		var reward = GameObject.Find("Reward");
		Assert.Equal(reward.transform, AdventRewardMeshSpawner.instances[challengeTypes.FloorIsLava].parentObject.transform.parent);

		Assert.True(EngineHost.Click("RewardOkay"));
		EngineHost.Frame(2);
		Assert.Equal(GameStates.SOR, GameController.currentState);
		Assert.Null(GameObject.Find("Level_FloorIsLava_1(Clone)"));
		Assert.False(ChallengeModePrefab.quitting);
		Assert.Equal(2, PlayerPrefs.GetInt(Pref));

		Select();
		Assert.True(Plays(2, "Idle") && GameObject.Find("Border2"));
		Assert.True(Plays(1, "Idle"));
		// One second after the screen reopens, level one switches from Idle to Unlock. Leaving and
		// reopening then shows Unlocked_Idle, so the unlock plays only once.
		EngineHost.Frame(1, 1f);
		Assert.True(Plays(1, "Unlock"));
		Assert.True(EngineHost.Click("ChallengeBack"));
		EngineHost.Frame();
		Select();
		EngineHost.Frame(1, 1f);
		Assert.True(Plays(1, "Unlocked_Idle"));

		// A new spawner replaces the destroyed one and leads to the next level.
		Enter(2);
		Assert.True(AdventRewardMeshSpawner.instances[challengeTypes.FloorIsLava]);
		EngineHost.Click("RewardOkay");
		EngineHost.Frame(2);
		Assert.Equal(3, PlayerPrefs.GetInt(Pref));
	}

	[Fact]
	public void ALevelLeftUnfinishedGoesAndRecordsNothing()
	{
		OpenLevels();
		Enter(1);
		// Escape during a level ends the round: the state is EOR, the level object is gone and the
		// progress stays at 1.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame(2);
		Assert.Equal(GameStates.EOR, GameController.currentState);
		Assert.Null(GameObject.Find("Level_FloorIsLava_1(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt(Pref));
	}

	[Fact]
	public void CompletedAndAllowedLevelsEnterAndAHigherOneDoesNot()
	{
		OpenLevels(2);
		// With 2 allowed, level one shows as completed (Unlocked_Idle, no border), level two is
		// the open one with a border, and level three stays Idle with no border.
		Assert.True(Plays(1, "Unlocked_Idle"));
		Assert.Null(GameObject.Find("Border1"));
		Assert.True(Plays(2, "Idle") && GameObject.Find("Border2"));
		Assert.True(Plays(3, "Idle"));
		Assert.Null(GameObject.Find("Border3"));

		// A tap over the level buttons stays with the UI.
		EngineHost.Tap(true);
		EngineHost.Frame();
		Assert.Equal(GameStates.SOR, GameController.currentState);

		// Level three is above the allowed 2, so clicking it leaves the state at SOR and spawns no
		// level, while level one still starts a round.
		Enter(3);
		Assert.Equal(GameStates.SOR, GameController.currentState);
		Assert.Null(GameObject.Find("Level_FloorIsLava_3(Clone)"));
		Enter(1);
		Assert.Equal(GameStates.PLAYING, GameController.currentState);
		Assert.NotNull(GameObject.Find("Level_FloorIsLava_1(Clone)"));
	}
}
