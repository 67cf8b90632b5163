/*
 * Drives the game through the engine host to check its ad flows: rewarded ads from the spin wheel,
 * interstitials that the noAds and HasFPP flags skip, the banner that a remote setting turns on,
 * and which ad revenue events reach the AppsFlyer log. Each test starts from a reset host and a
 * built scene with Play clicked. It then clicks buttons by name, runs frames and asserts on the
 * recorded log, events, PlayerPrefs and remote settings.
 */
using System;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class AdTests
{
	/// <summary>
	/// Every test here begins from this state: one frame lets the scene start before Play is
	/// clicked, and two more frames follow the click.
	/// </summary>
	static void Start()
	{
		EngineHost.Reset();
		Scene.Build();
		EngineHost.Frame();
		EngineHost.Click("Play");
		EngineHost.Frame(2);
	}

	[Fact]
	public void RewardedAdFromSpinWheelUnlocksCharacterOnlyWhenWatched()
	{
		Start();
		// 19 before the ads, so the completed ad below should bring the count to 20, which the
		// rewarded_ads_watched_20 event confirms.
		PlayerPrefs.SetInt("RewardedAdsWatched", 19);
		EngineHost.Tap();
		EngineHost.Frame();
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Frame(2);
		Assert.True(EngineHost.Click("SpinWheelButton"));
		EngineHost.Frame();
		// With SkipNext set, the first spin's ad ends as skipped, so the skip message must be
		// logged and the count must stay at 19.
		HZIncentivizedAd.SkipNext = true;
		Assert.True(EngineHost.Click("Spin"));
		EngineHost.Frame();
		Assert.Contains("No reward given because ad was skipped", EngineHost.Log);
		Assert.Equal(19, AppsFlyerManager.RewardedAdsWatched);

		// Set alone is enough: the getters read the table directly, so a 1000-second cooldown is
		// in force for this ad and NextInterstitial must land more than 900 seconds ahead.
		RemoteSettings.Set("InterstitialCooldown", 1000);
		Assert.True(EngineHost.Click("Spin"));
		EngineHost.Frame();
		Assert.Contains(EngineHost.Log, l => l.StartsWith("You unlocked "));
		Assert.Null(GameObject.Find("SpinWheel"));
		Assert.Contains("rewarded_ads_watched_20", AppsFlyer.Events);
		Assert.Equal(2, AppsFlyer.Events.Count(e => e == "af_adrevenue_admob"));
		Assert.Contains(Analytics.Events, e => e.name == "ad_shown" && (string)e.data["type"] == "rewarded");
		Assert.True(AdManager.NextInterstitial > DateTime.Now.AddSeconds(900));
		Assert.True(AdManager.IncentivizedAdAvaialable());
		// Checks that a sound played after the ad flow is heard again.
		AudioController.Play("After");
		Assert.Contains("After", AudioController.Heard);
	}

	[Fact]
	public void InterstitialRunsActionAtOnceWithNoAdsOrFPP()
	{
		Start();
		int ran = 0;
		PlayerPrefs.SetInt("noAds", 1);
		// noAds, and then HasFPP alone, must each make the call run its action at once, so ran
		// reaches 2 and no revenue event is logged.
		AdManager.ShowIntersitialAd(() => ran++);
		PlayerPrefs.SetInt("noAds", 0);
		PlayerPrefs.SetInt("HasFPP", 1);
		AdManager.ShowIntersitialAd(() => ran++);
		Assert.Equal(2, ran);
		Assert.Empty(AppsFlyer.Events);

		PlayerPrefs.SetInt("HasFPP", 0);
		// With both flags off the ShowInt button goes through a real interstitial, which logs
		// exactly one admob revenue event.
		Assert.True(EngineHost.Click("ShowInt"));
		EngineHost.Frame();
		Assert.Equal(new[] { "af_adrevenue_admob" }, AppsFlyer.Events);
	}

	[Fact]
	public void BannerFlagMovesModifiersAndShowsBanner()
	{
		Start();
		var bar = GameObject.Find("BottomBar").GetComponent<VerticalLayoutGroup>();
		// 10 is the padding without a banner; once the flag is on and ForceUpdate runs, it grows
		// by 150 to 160.
		Assert.Equal(10, bar.padding.bottom);
		RemoteSettings.Set("BannerAdsEnabled", true);
		RemoteSettings.ForceUpdate();
		Assert.Equal(160, bar.padding.bottom);
		Assert.Equal("bottom", HZBannerAd.Position);
		EngineHost.Tap();
		EngineHost.Frame(3);
		// With the banner the pause button sits at y 180, and at 20 once the banner is gone, a
		// shift of 160 that matches the padding change.
		Assert.Equal(new Vector2(0, 180), GameObject.Find("PauseButton").GetComponent<RectTransform>().anchoredPosition);

		RemoteSettings.Set("BannerAdsEnabled", false);
		// noAds is set along with the flag turned off, and the banner must be hidden, with the
		// padding back at 10.
		PlayerPrefs.SetInt("noAds", 1);
		RemoteSettings.ForceUpdate();
		Assert.Equal(new Vector2(0, 20), GameObject.Find("PauseButton").GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(10, bar.padding.bottom);
		Assert.False(HZBannerAd.Shown);
	}

	[Fact]
	public void AdRevenueOnlyForListedNetworksAndMatchingType()
	{
		Start();
		var af = AppsFlyerManager.inst;
		// Six calls must give just three events: the admob call and the heyzap dismiss give none,
		// the heyzap click is logged as a click, and the revenue event for a network depends on
		// the ad type set before the call, so only one of the two vungle dismisses counts.
		af.SetAddType(AppsFlyerManager.AdType.Intersitial);
		af.TrackAdRevenue("admob", "incentivized_result_complete");
		af.TrackAdRevenue("heyzap", "dismiss");
		af.TrackAdRevenue("heyzap", "click");
		af.TrackAdRevenue("vungle", "dismiss");
		af.SetAddType(AppsFlyerManager.AdType.Incentivized);
		af.TrackAdRevenue("vungle", "dismiss");
		af.TrackAdRevenue("unityads", "incentivized_result_complete");
		Assert.Equal(new[] { "ad_clicked_heyzap", "af_adrevenue_vungle", "af_adrevenue_unityads" }, AppsFlyer.Events);
	}
}
