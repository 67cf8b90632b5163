/*
 * Walks the first-purchase offer from character select through the store purchasing calls. Opening
 * the offer stamps its start time, and buying grants the package once. Receipts, the
 * repeat-purchase count and restores are checked in prefs, the log and the AppsFlyer records.
 * Start can seed an old offer time before the build. OpenFpp opens the offer, and Buy either pays
 * for the next purchase or leaves it to fail, then looks for the matching log message.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests
{
	static void Start(int fppTime = 0)
	{
		EngineHost.Reset();
		// Zero leaves the offer time unset, so the first OpenFpp stamps it.
		if (fppTime != 0) PlayerPrefs.SetInt("FPPTime", fppTime);
		Scene.Build();
		EngineHost.Frame();
		EngineHost.Click("Play");
		EngineHost.Frame(2);
	}

	// Opens the offer from character select; true if it shows the store price.
	static bool OpenFpp()
	{
		EngineHost.Click("CharacterSelectButton");
		EngineHost.Frame(2);
		EngineHost.Click("CharacterFPP");
		EngineHost.Frame();
		// The label reads the store price only once the product has loaded.
		return GameObject.Find("BuyFPPLabel").GetComponent<Text>().text == "$0.99";
	}

	static bool Buy(bool paid)
	{
		if (paid) UnityPurchasing.PayNextPurchase();
		// Clearing the log makes the check see only this purchase's message.
		EngineHost.Log.Clear();
		EngineHost.Click("BuyFPP");
		EngineHost.Frame();
		return EngineHost.Log.Contains(paid ? "Purchase successful!" : "Purchase Failed");
	}

	[Fact]
	public void UnpaidPurchaseShowsFailedPopupAndGivesNoCoins()
	{
		Start();
		Assert.True(OpenFpp());
		Assert.True(Buy(false));
		Assert.Equal(0, PlayerPrefs.GetInt("Coins"));
		Assert.False(SkinManager.IsUnlocked("Coffee Cups"));
		Assert.Empty(AppsFlyer.Receipts);
	}

	[Fact]
	public void OfferTimeIsStampedOnceAndNoThanksShowsTimer()
	{
		Start();
		// Before the offer is ever opened, no time is stamped and the character cannot be
		// unlocked.
		Assert.False(UIHandler.CanUnlockFppChar);
		OpenFpp();
		Assert.True(UIHandler.FPPStartTime > 0);
		Assert.Equal(UIHandler.FPPStartTime, PlayerPrefs.GetInt("FPPTime"));
		Assert.False(UIHandler.CanUnlockFppChar);
		EngineHost.Click("NoThanks");
		EngineHost.Frame();
		Assert.True(MonkeyUIController.instance.startRoundUIController.fppTimer.activeSelf);

		// A stamp 25 hours old is over: the character can be unlocked, the start-of-round button
		// is gone, and opening the offer keeps the old stamp.
		int old = (int)DateTimeOffset.UtcNow.AddHours(-25).ToUnixTimeSeconds();
		Start(old);
		Assert.True(UIHandler.CanUnlockFppChar);
		Assert.Null(GameObject.Find("FPPButton"));
		OpenFpp();
		Assert.Equal(old, PlayerPrefs.GetInt("FPPTime"));
	}

	[Fact]
	public void PaidPackageTwiceGivesCoinsOnceAndCountsRepeatPurchase()
	{
		Start();
		OpenFpp();
		Assert.True(Buy(true));
		Assert.True(Buy(true));
		// The second purchase adds no coins but is counted once as a repeat purchase.
		Assert.Equal(3000, PlayerPrefs.GetInt("Coins"));
		Assert.True(SkinManager.IsUnlocked("Avocado on Toast") && SkinManager.IsUnlocked("Croczilla and Royal Ape"));
		Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
		Assert.Single(AppsFlyer.Events, "Repeat Purchase");
		AppsFlyerManager.inst.ClearPurchaseAmount();
		Assert.Equal(0, PlayerPrefs.GetInt("cityropes_Repeat_Purchase"));

		// At the start of round the offer is gone; a round keeps the bonus.
		EngineHost.Click("PopupNo"); // the success popup's Okay
		EngineHost.Click("NoThanks");
		EngineHost.Click("CharacterBack");
		EngineHost.Frame(2);
		Assert.Null(GameObject.Find("FPPButton"));
		EngineHost.Tap();
		EngineHost.Frame(2);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal(GameStates.EOR, GameController.currentState);
		// The round's coins are added on top of the package, so the total is at least 3000.
		Assert.True(PlayerPrefs.GetInt("Coins") >= 3000);
	}

	[Fact]
	public void ReceiptValidationReadsJsonAndSignature()
	{
		Start();
		OpenFpp();
		Buy(true);
		var r = Assert.Single(AppsFlyer.Receipts);
		Assert.Contains("\"productId\":\"cityropes_first_purchase_package\"", r.Json);
		Assert.NotEmpty(r.Signature);
		Assert.Equal(("0.99", "USD"), (r.Price, r.Currency));

		// A character bought off character select: not validated, not counted.
		EngineHost.Click("CharacterBack");
		EngineHost.Frame(2);
		UnityPurchasing.PayNextPurchase();
		// Bought directly with empty callbacks: no receipt is added, yet the repeat-purchase
		// counter rises to 1.
		IAPManager.BuyProduct("cityropes_panda", id => { }, id => { });
		Assert.Single(AppsFlyer.Receipts);
		Assert.Equal(1, PlayerPrefs.GetInt("cityropes_Repeat_Purchase"));
	}

	[Fact]
	public void RestoreUnlocksOwnedProductsOnly()
	{
		Start();
		int left = PlayerController.instance.NumRemainingCharactersToUnlock();
		EngineHost.Click("Restore");
		EngineHost.Frame();
		// With nothing owned, a restore completes nothing and unlocks nothing.
		Assert.DoesNotContain("Purchase Complete", EngineHost.Log);
		Assert.Equal(left, PlayerController.instance.NumRemainingCharactersToUnlock());

		UnityPurchasing.SetOwned("cityropes_panda");
		UnityPurchasing.SetOwned("cityropes_remove_ads");
		UnityPurchasing.SetOwned("cityropes_first_purchase_package");
		for (int i = 0; i < 2; i++)
		{
			EngineHost.Click("Restore");
			EngineHost.Frame();
		}
		Assert.True(SkinManager.IsUnlocked("Panda") && SkinManager.IsUnlocked("Coffee Cups"));
		Assert.False(SkinManager.IsUnlocked("Sloth"));
		Assert.Equal(left - 1, PlayerController.instance.NumRemainingCharactersToUnlock());
		// Two restores of three owned products log six completions. The coins stay at 3000, and
		// only Panda lowers the remaining count, by one.
		Assert.Equal(6, EngineHost.Log.FindAll(l => l == "Purchase Complete").Count);
		Assert.Equal(3000, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
	}
}
