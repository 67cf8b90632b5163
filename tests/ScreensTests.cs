/*
 * Moves between the main menu, start of round, round, end of round, character select, rate and
 * offer screens with clicks and the back key. It checks which UI roots exist, which audio plays,
 * the analytics events and the quit popup. On uses GameObject.Find, so an inactive object counts
 * as absent. Press requires that the button exists, Back sends Escape, and FirstInteractions
 * counts first_interaction events.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ScreensTests
{
	static void Start(bool newData = true) { EngineHost.Reset(newData); Scene.Build(); EngineHost.Frame(); }
	static bool On(string name) => GameObject.Find(name) != null;
	static void Press(string button, int frames = 1) { Assert.True(EngineHost.Click(button)); EngineHost.Frame(frames); }
	static void Back(int frames = 1) { EngineHost.PressKey(KeyCode.Escape); EngineHost.Frame(frames); }
	static int FirstInteractions => Analytics.Events.Count(e => e.name == "first_interaction");

	[Fact]
	public void MenuCharacterSelectAndBackKeyReachTheQuitQuestion()
	{
		Start();
		Assert.True(On("MainMenu_UI"));
		Assert.False(On("SOR_UI") || On("Game_UI") || On("EOR_UI") || On("CharacterSelect_UI"));
		Assert.Contains("Intro", AudioController.Playing);
		Press("Play", 2);
		Assert.True(On("SOR_UI") && !On("MainMenu_UI"));
		// The first Play sends the first interaction.
		Assert.Equal(1, FirstInteractions);
		Assert.Contains("Amb_Jungle", AudioController.Playing);
		Assert.DoesNotContain("Amb_Cave", AudioController.Playing);
		Press("CharacterSelectButton", 2);
		Assert.True(On("CharacterSelect_UI") && !On("SOR_UI"));
		Back(2);
		Assert.True(On("SOR_UI") && !On("CharacterSelect_UI"));
		// Back at the start of round asks to quit instead of leaving at once.
		Back();
		Assert.StartsWith("Are you sure you want to quit\n", GameObject.Find("PopupText").GetComponent<Text>().text);
		Press("PopupNo");
		Assert.False(On("PopupPanel") || EngineHost.QuitRequested);
		Back();
		Press("PopupYes");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void BackKeyFollowsTheRoundAndClosesAnOpenPanelFirst()
	{
		Start();
		Press("Play", 2);
		EngineHost.Tap();
		EngineHost.Frame();
		// Back during a round ends it; back at the end of round returns to the start of round.
		Back(2);
		Assert.True(GameController.currentState == GameStates.EOR && On("EOR_UI"));
		Back(2);
		Assert.True(GameController.currentState == GameStates.SOR && On("SOR_UI"));
		Press("RateMe");
		Assert.True(On("Rate_UI"));
		Assert.Equal("shown", Analytics.Events.Single(e => e.name == "rate_me_panel").data["action"]);
		// Back closes the rate panel without opening a popup.
		Back();
		Assert.False(On("Rate_UI") || On("PopupPanel"));
		Press("CharacterSelectButton", 2);
		Press("CharacterFPP");
		// Back from the offer returns only one step, to character select.
		Back(2);
		Assert.False(On("FPP_UI"));
		Assert.True(On("CharacterSelect_UI"));

		// The first interaction is sent once ever (the round's end saved the prefs).
		Start(false);
		Press("Play", 2);
		Assert.Equal(0, FirstInteractions);
	}

	[Fact]
	public void FppButtonShowsWhileTheOfferRunsAndHidesAfterOrOnceOwned()
	{
		Start();
		Press("Play", 2);
		Assert.False(On("FPPButton"));
		Press("CharacterSelectButton", 2);
		Press("CharacterFPP");
		Back();
		// The offer was opened, so its timer runs and the button shows at the start of round.
		Back(2);
		Assert.True(On("SOR_UI") && On("FPPButton"));
		PlayerPrefs.SetInt("HasFPP", 1);
		Press("CharacterSelectButton", 2);
		Back(2);
		Assert.False(On("FPPButton"));

		EngineHost.Reset();
		// An offer stamped 25 hours ago has run out, so the button stays hidden.
		PlayerPrefs.SetInt("FPPTime", (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 25 * 3600);
		Scene.Build();
		EngineHost.Frame();
		Press("Play", 2);
		Assert.False(On("FPPButton"));
	}

	[Fact]
	public void AndroidBackPressesItsButtonUnlessThePopupIsOpen()
	{
		Start();
		Press("Play", 2);
		Press("ChallengeButton", 2);
		UIPopup.DisplayTextOptions("Leave?", null, UIPopup.Close, "Yes", "No");
		// With the popup open, the first Back closes only the popup; the challenge panel needs a
		// second Back.
		Back();
		Assert.False(On("PopupPanel"));
		Assert.True(On("ChallengeMode"));
		Back();
		Assert.False(On("ChallengeMode") || On("PopupPanel"));
		// A one-button popup's button takes the back key too, and nothing behind it moves.
		bool pressed = false;
		UIPopup.DisplayTextSingleButton("Purchase Failed", "Okay", () => pressed = true);
		Back();
		Assert.True(pressed && On("SOR_UI"));
		Assert.False(On("PopupPanel"));

		Press("ChallengeButton");
		GameObject back = GameObject.Find("ChallengeBack");
		// Adding a second AndroidBack still leaves the object with a single one.
		back.AddComponent<AndroidBack>();
		Assert.Single(back.GetComponents<AndroidBack>());
	}
}
