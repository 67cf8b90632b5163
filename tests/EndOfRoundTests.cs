using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndOfRoundTests
{
	static void Start(bool noAds = false)
	{
		EngineHost.Reset();
		HeyzapAds.FetchesFail = noAds;
		Scene.Build();
		EngineHost.Frame();
		Press("Play");
	}

	static void Press(string button) { Assert.True(EngineHost.Click(button)); EngineHost.Frame(2); }

	// Plays a round (120 frames runs over the 3 coins) and dies: the end of round opens.
	static void Round(int frames = 2)
	{
		EngineHost.Tap();
		EngineHost.Frame(frames);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame(2);
	}

	// Nine closes of the end of round leave one turn, which the 10th round's screen offers; that round collects 3 coins.
	static void ToJackpot()
	{
		for (int i = 0; i < 9; i++) { Round(); Press("Next"); }
		Round(120);
		// The button shows as open unless no rewarded ad can be had.
		Assert.Equal(HeyzapAds.FetchesFail, GameObject.Find("JackpotButton").GetComponent<Animator>().GetBool("IdleLocked"));
		Press("JackpotButton");
		Assert.Equal("3", GameObject.Find("CollectedCoins").GetComponent<Text>().text);
	}

	static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;
	static int Coins => GameController.instance.CoinParam;

	[Fact]
	public void JackpotWithFinishedAdMultipliesRoundCoins()
	{
		Start();
		ToJackpot();
		// The refetch after the finished ad fails: that is no failure of this ad.
		HeyzapAds.FetchesFail = true;
		Press("JackpotYes");
		Assert.Null(Text("PopupText"));
		int m = int.Parse(Text("MultiplierMiddle").Substring(2));
		Assert.Equal(3 * m, Coins);
		Assert.Equal((3 * m).ToString(), Text("AddedCoins"));
		// The two beside it are two other multipliers.
		var shown = new[] { Text("MultiplierLeft"), "X " + m, Text("MultiplierRight") };
		Assert.Equal(3, shown.Intersect(new[] { "X 2", "X 3", "X 5", "X 10" }).Count());
		Assert.True(AdManager.NextInterstitial > System.DateTime.Now.AddSeconds(170));
		Press("Next");
		Assert.Equal(10, PlayerPrefs.GetInt("JackpotTurns"));
	}

	[Fact]
	public void JackpotWithSkippedOrNoAdGivesNoCoins()
	{
		foreach (bool noAds in new[] { false, true })
		{
			Start(noAds);
			ToJackpot();
			HZIncentivizedAd.SkipNext = true;
			Press("JackpotYes");
			Assert.Equal(noAds ? "Network Error\nTry Again Later" : "No reward given because ad was skipped", Text("PopupText"));
			Assert.Equal(3, Coins);
			// A skipped ad still refills the countdown.
			Press("Next");
			Assert.Equal(noAds ? 0 : 10, PlayerPrefs.GetInt("JackpotTurns"));
		}
	}

	[Fact]
	public void UnlockRarityIsGatedByUnlocksSoFar()
	{
		Start();
		GameController.instance.CoinParam = 2500;
		Round();
		var unlock = GameObject.Find("UnlockCharacter").GetComponent<Animator>();
		Assert.False(unlock.GetBool("IdleLocked"));
		// Every roll lands on EPIC: with 0 unlocks EPIC and RARE are gated down to UNCOMMON.
		EngineHost.SetField(EndOfRound.instance, "unlockChance", new[] { 0, 1, 1, 101 });
		Press("UnlockCharacter");
		Assert.Equal("You unlocked Toucan!", Text("PopupText"));
		Assert.True(SkinManager.IsUnlocked("Toucan"));
		Assert.NotNull(GameObject.Find("Reroll"));
		// With 3 unlocks only EPIC is gated: down to RARE.
		EndOfRound.characterUnlocks = 3;
		EngineHost.SetField(EndOfRound.instance, "unlockChance", new[] { 0, 0, 1, 101 });
		Press("UnlockCharacter");
		Assert.Equal("You unlocked Tiger!", Text("PopupText"));
		for (int i = 0; i < 4; i++) Press("UnlockCharacter");
		Assert.Equal("There are no more characters to unlock.", Text("PopupText"));
		Assert.Equal(0, Coins);
		Assert.True(unlock.GetBool("IdleLocked"));
	}

	[Fact]
	public void UnlockShortOfCoinsSaysHowManyAreMissing()
	{
		Start();
		Round(120);
		Press("UnlockCharacter");
		Assert.Equal("You need 497 More coins to unlock a new character", Text("PopupText"));
		Assert.Equal(3, Coins);
	}

	[Fact]
	public void EachRoundPicksUpItsCoinsAgain()
	{
		Start();
		Round(120);
		Press("Next");
		Round(120);
		Assert.Equal(6, Coins);
	}

	[Fact]
	public void SpinWheelUnlocksFreeThenCoolsDown()
	{
		Start();
		Round();
		Press("SpinWheelButton");
		Press("Spin");
		Assert.StartsWith("You unlocked ", Text("PopupText"));
		Assert.Equal(1, EndOfRound.characterUnlocks);
		Assert.Equal(1, PlayerPrefs.GetInt("TotalUnlocks"));
		Assert.Equal(0, Coins);
		Assert.Matches("^59:5\\d$", Text("WheelSpinTimer"));
		Assert.True(GameObject.Find("WheelSpinSlider").GetComponent<Slider>().value < 0.01f);
		Press("SpinWheelButton");
		Assert.Null(GameObject.Find("SpinWheel"));
		Assert.Matches("^Spin 'N' Win unlocks again in 00:59:5\\d$", Text("PopupText"));
	}

	[Fact]
	public void FreeCoinsShareGivesCoinsOnceADay()
	{
		Start();
		Round();
		Assert.NotNull(GameObject.Find("FreeCoinShare"));
		Press("Share");
		Assert.Equal(100, Coins);
		Assert.Null(GameObject.Find("FreeCoinShare"));
		var share = NativeShare.Shares[0];
		Assert.EndsWith(" metres! http://play.google.com/store/apps/details?id=" + Application.identifier, share.Body);
		Assert.Equal(Application.persistentDataPath + "/screenshot.png", share.FilePath);
		Assert.Equal(137, File.ReadAllBytes(share.FilePath)[0]);
		Press("Share");
		Assert.Equal(100, Coins);
		Press("Next");
		Round();
		Assert.Null(GameObject.Find("FreeCoinShare"));
	}
}
