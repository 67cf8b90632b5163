/*
 * Singleton that sets up AppsFlyer in Start and sends milestone events to it and to Unity
 * Analytics. Ad code calls SetAddType before showing an ad. TrackAdRevenue is driven by network
 * callbacks and reads that stored type to decide which callback counts as revenue. Counters for
 * rewarded ads, deaths, score and repeat purchases live in PlayerPrefs, so they persist between
 * sessions.
 */
using System.Collections.Generic;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class AppsFlyerManager : MonoBehaviour
{
    public static int RewardedAdsWatched
    {
	    get => PlayerPrefs.GetInt("RewardedAdsWatched", 0);
		// The rewarded_ads_watched event fires only when the count is set to exactly 20, so it is
		// sent once as the count passes that value.
		set
		{
			PlayerPrefs.SetInt(nameof(RewardedAdsWatched), value);
			if (value is 20)
			{
				AppsFlyer.trackRichEvent("rewarded_ads_watched_" + value, new Dictionary<string, string>());
			}
		}
	}

	public static AppsFlyerManager inst;

	/// <summary>
	/// Holds the last type passed to SetAddType; it is Incentivized, the zero value, until then.
	/// </summary>
	AdType adType;
	float estimatedVungleRevenue;
	const string defaultVungleRevenue = "0.00526";  
	
	public enum AdType
	{
		Incentivized = 0,
		Intersitial  = 1
	}


	private void Awake()
	{
		if (!inst)
			inst = this;
		else
			Destroy(this);
	}


	void Start()
	{
		
		AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setIsDebug(false);
		AppsFlyer.setAppID("YOUR_APP_ID");
		AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
		AppsFlyer.setCollectIMEI(true);

		// Refreshes the Vungle estimate each time remote settings arrive; OnDestroy removes the
		// handler.
		RemoteSettings.Updated += VungleEstimate;
		Debug.Log("Reached the end of AppsFlyerManager.Start()!");
	}

	void OnDestroy()
	{
		RemoteSettings.Updated -= VungleEstimate;
	}

	public void TrackAdRevenue(string network, string callback)
	{
		// Revenue is tracked only for the listed networks, and only when the callback matches the
		// stored type: a completed rewarded video or a dismissed interstitial.
		if (network == "applovin" || network == "admob" || network == "vungle" || network == "unityads" || network == "facebook" || network == "iron_source" || network == "chartboost")
		{
			// This is if we are using the Rewarded Ad type
			if(callback == "incentivized_result_complete" && adType == AdType.Incentivized)
				AppsFlyer.trackRichEvent("af_adrevenue_" + network, new Dictionary<string, string>());
			// This is if we are using the Intersitial Ad type
			if (callback == "dismiss" && adType == AdType.Intersitial)
				AppsFlyer.trackRichEvent("af_adrevenue_" + network, new Dictionary<string, string>());
		}

		if (callback == "click")
			AppsFlyer.trackRichEvent("ad_clicked_" + network, new Dictionary<string, string>());
	}
	
	public static void AppsflyerDeath()
	{
		int deaths = PlayerPrefs.GetInt("monkey_Dies");
		// The count stops at 250, so no case matches after 200 and each milestone is sent once
		// until ResetDieMilestone.
		if (deaths < 250)
		{
			PlayerPrefs.SetInt("monkey_Dies", deaths + 1);
		}

		deaths = PlayerPrefs.GetInt("monkey_Dies");
		switch (deaths)
		{
			case 1: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 5: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 10: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 20: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 50: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 100: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
			case 200: DieEvent(deaths); Analytics.CustomEvent("rewarded_ad", new Dictionary<string, object> { { "deaths",  deaths } }); break;
		}

		int hitSixThousands = PlayerPrefs.GetInt("HitSixThousand");
		// The HitSixThousand flag limits the 6000 score event to the first run that reaches it.
		if (PlayerController.instance.score >= 6000 && hitSixThousands == 0)
		{
			AppsFlyer.trackRichEvent("score_milestone_" + 6000, new Dictionary<string, string>());
			PlayerPrefs.SetInt("HitSixThousand", 1);
		}
	}

	[ContextMenu("Rest Die Milstones")]
	void ResetDieMilestone()
	{
		PlayerPrefs.SetInt("monkey_Dies", 0);
		Debug.Log("Reseting Die Milestones");
	}

	static void DieEvent(int amt)
	{
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		AppsFlyer.trackRichEvent("death_milestone_" + amt, eventValue);
	}
	
	public static void RegisterRepeatPurchase()
	{
		// Only purchases made in character select are counted; the event fires when the count
		// reaches 2 and not again until ClearPurchaseAmount resets it.
		if (GameController.currentState == GameStates.CHARSELECT)
		{
			int i = PlayerPrefs.GetInt("cityropes_Repeat_Purchase");
			PlayerPrefs.SetInt("cityropes_Repeat_Purchase", i + 1);
			if (PlayerPrefs.GetInt("cityropes_Repeat_Purchase") == 2)
			{
				Dictionary<string, string> eventValue = new Dictionary<string, string>();
				AppsFlyer.trackRichEvent("Repeat Purchase", eventValue);
			}
		}
	}
	
	public void ClearPurchaseAmount()
	{
		PlayerPrefs.SetInt("cityropes_Repeat_Purchase", 0);
	}
	
	public static void ValidateRecipt(PurchaseEventArgs args, string costWithoutCurrency, string currencyCode)
	{
		string productID = args.purchasedProduct.definition.id;

		// The receipt is JSON whose Payload field holds a second JSON string; that string's json
		// and signature entries are what gets validated.
		Dictionary<string, object> dict = (Dictionary<string, object>) MiniJson.JsonDecode(args.purchasedProduct.receipt);
		if (dict != null)
		{
			string store = (string) dict["Store"];
			string payload = (string) dict["Payload"];
			Dictionary<string, object> payloadDict = (Dictionary<string, object>) MiniJson.JsonDecode(payload);
			string json = (string) payloadDict["json"];
			string signature = (string) payloadDict["signature"];

			if (json != string.Empty && signature != string.Empty)
			{
				// Validation is sent only for purchases made in character select or for the two
				// listed product IDs.
				if (GameController.currentState == GameStates.CHARSELECT ||
				    args.purchasedProduct.definition.id == "cityropes_remove_ads" ||
				    args.purchasedProduct.definition.id == "cityropes_first_purchase_package")
				{
// This will validate wether or not the purchase was a valid transaction
					AppsFlyer.validateReceipt(
						"YOUR_GOOGLE_PLAY_PUBLIC_KEY",
						json, signature, costWithoutCurrency, currencyCode, null);
					// Add this part so you can listen for the result of the call.
					AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
				}
			}
		}
		else
		{
			// A receipt that does not decode to an object is only logged.
			Debug.LogError("Could not validate purchase, '" + args.purchasedProduct.receipt + "' gave null JSON");
		}
	}

	void VungleEstimate()
	{
		estimatedVungleRevenue = RemoteSettings.GetFloat("VungleEstimate");
		Debug.Log("Vungle Estimate: " + estimatedVungleRevenue);
	}

	public void SetAddType(AdType ad)
	{
		adType = ad;
	}
}
