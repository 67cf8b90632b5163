using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// Wraps Heyzap ad display. The static show methods use the first instance as the coroutine host
/// for delayed refetches.
/// </summary>
public class AdManager : MonoBehaviour
{
	void Start()
	{
		// The first AdManager to start becomes the instance. Later ones keep running Start, but
		// they never replace it.
		if (!inst)
			inst = this;

		// Each Start registers this listener again. Every ad network callback is forwarded to
		// AppsFlyerManager, so that component must exist before the first callback arrives.
		HeyzapAds.NetworkCallbackListener networkCallbackListener = (network, callback) =>
		{
			AppsFlyerManager.inst.TrackAdRevenue(network, callback);
		};
		HeyzapAds.SetNetworkCallbackListener(networkCallbackListener);

		// hasInit is static, so the SDK starts only once per app run, even if the scene reloads.
		if (!hasInit)
		{
			HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		}
		// Prefetches both ad types so that a later Show can succeed at once.
		if (!HZInterstitialAd.IsAvailable())
			HZInterstitialAd.Fetch();
		if (!HZIncentivizedAd.IsAvailable())
			HZIncentivizedAd.Fetch();
		hasInit = true;
	}
	
    public static void ShowVideoAd(Action successCallback, Action failedToShowAdCallback, Action userCancelledAdCallBack)
    {
	    // The ad type is set before showing, so that revenue tracking matches the
	    // "incentivized_result_complete" callback to a rewarded ad.
	    AppsFlyerManager.inst.SetAddType(AppsFlyerManager.AdType.Incentivized);
        
        // Each call replaces the single shared display listener. Callbacks from an earlier request
        // go to the latest caller's actions.
        HZIncentivizedAd.AdDisplayListener listener = (state, tag) =>
        {
            if (state.Equals("incentivized_result_complete"))
            {
	            AppsFlyerManager.RewardedAdsWatched++;
                //The user has watched the entire video and should be given a reward.
                Analytics.CustomEvent("ad_shown", new Dictionary<string, object>
                {
                    {"type", "rewarded"}
                });
                // successCallback is called without a null check, unlike the other two callbacks,
                // so callers must always pass it.
                successCallback();
                // The ad has ended, so a failure of the refetch below is not this caller's.
                failedToShowAdCallback = null;
                HZIncentivizedAd.Fetch();
                // A finished rewarded video pushes the next interstitial back by the remote
                // cooldown, counted from now.
                NextInterstitial = DateTime.Now.AddSeconds(RemoteSync.InterstitialCooldown);
            }
            if (state.Equals("incentivized_result_incomplete"))
            {
                //The user did not watch the entire video
                if (userCancelledAdCallBack != null)
                    userCancelledAdCallBack();
                failedToShowAdCallback = null;
                HZIncentivizedAd.Fetch();
            }
            if (state.Equals("fetch_failed"))
            {
                //No ad is ready to be shown.
                if (failedToShowAdCallback != null)
                    failedToShowAdCallback();
                // If no mediated network is up yet, the rewarded ad (type 1) is refetched after 60
                // seconds.
                if (HZInitialized())
                    HZIncentivizedAd.Fetch();
                else
                    inst.StartCoroutine(FetchAdAfter(60, 1));
            }

            if (state.Equals("audio_starting"))
            {
                //Sent right before your app is to be backgrounded due to an ad being clicked.
                //You should mute any in-game sounds that your game would otherwise play while
                //in the background at this time.
                AudioController.MuteSound(true);
            }

            if (state.Equals("audio_finished"))
            {
                //Sent when the user expands or dismisses the ad.
                //You can now unmute any sounds you muted upon receiving the audio_starting event.
                AudioController.MuteSound(false);
            }
        };

        HZIncentivizedAd.SetDisplayListener(listener);

        //Show immediately
        if (HZIncentivizedAd.IsAvailable())
            HZIncentivizedAd.Show();
        else if (failedToShowAdCallback != null)
            failedToShowAdCallback();
    }
    public void ShowInt()
    {
		ShowIntersitialAd();
	}
    /// <summary>
    /// Owners of noAds or HasFPP get AdShownCallback at once, as if an ad had run, so the caller's
    /// flow continues.
    /// </summary>
    public static void ShowIntersitialAd(Action AdShownCallback = null, Action AdFailCallback = null)
    {
	    AppsFlyerManager.inst.SetAddType(AppsFlyerManager.AdType.Intersitial);
	    
        if (PlayerPrefs.GetInt("noAds") == 1)
        {
			if (AdShownCallback != null)
				AdShownCallback();
			return;
		}

		// The "interstitial" event is logged before the HasFPP check and before it is known
		// whether an ad is available.
		Analytics.CustomEvent("ad_shown", new Dictionary<string, object>
        {
            {"type", "interstitial"}
        });

        HZInterstitialAd.AdDisplayListener listener = (state, tag) =>
        {
            if (state.Equals("fetch_failed"))
            {
				if (AdFailCallback != null)
					AdFailCallback();
                // Schedules a refetch of the interstitial (type 0) after 60 seconds.
                inst.StartCoroutine(FetchAdAfter(60, 0));
            }

            if (state.Equals("audio_starting"))
            {
                //Sent right before your app is to be backgrounded due to an ad being clicked.
                //You should mute any in-game sounds that your game would otherwise play while
                //in the background at this time.
                AudioController.MuteSound(true);
            }

            if (state.Equals("audio_finished"))
            {
                //Sent when the user expands or dismisses the ad.
                //You can now unmute any sounds you muted upon receiving the audio_starting event.
                AudioController.MuteSound(false);
                // Refetches after the ad closes, so the next interstitial is ready.
                if (HZInitialized())
                    HZInterstitialAd.Fetch();
                else
                    inst.StartCoroutine(FetchAdAfter(60, 0));

            }

            // dismiss, banner-dismiss and hide can each fire for one ad, so AdShownCallback may
            // run more than once.
            if (state.Equals("dismiss"))
                if (AdShownCallback != null)
                    AdShownCallback();
            if (state.Equals("banner-dismiss"))
                if (AdShownCallback != null)
                    AdShownCallback();
            if (state.Equals("hide"))
                if (AdShownCallback != null)
                    AdShownCallback();
        };

        if (PlayerPrefs.GetInt("HasFPP") == 1)
        {
            if (AdShownCallback != null)
                AdShownCallback();
            return;
        }

        HZInterstitialAd.SetDisplayListener(listener);
        
        //Show immediately
        if (HZInterstitialAd.IsAvailable())
            HZInterstitialAd.Show();
        else if (AdFailCallback != null)
            AdFailCallback();
    }
    public static bool IncentivizedAdAvaialable()
    {
        return HZIncentivizedAd.IsAvailable();
    }
    public static bool InterstitialAdAvailable()
    {
        return HZInterstitialAd.IsAvailable();
    }
    /// <summary>
    /// True if any one of admob, vungle or unityads reports being initialized.
    /// </summary>
    public static bool HZInitialized()
    {
        if (HeyzapAds.IsNetworkInitialized("admob"))
        {
            return true;
        }

        if (HeyzapAds.IsNetworkInitialized("vungle"))
        {
            return true;
        }

        if (HeyzapAds.IsNetworkInitialized("unityads"))
        {
            return true;
        }

        return false;
    }
    public void ShowHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    /// <summary>
    /// adType 0 means interstitial and 1 means rewarded. Any other value waits and then does
    /// nothing.
    /// </summary>
    static IEnumerator FetchAdAfter(float seconds,int adType)
    {
        yield return new WaitForSeconds(seconds);
        if (adType == 0)
            HZInterstitialAd.Fetch();
        if (adType == 1)
            HZIncentivizedAd.Fetch();
    }
	
	#region Banners
	/// <summary>
	/// noAds destroys the banner. Otherwise the banner shows only if the remote setting has enabled
	/// it.
	/// </summary>
	public static void ShowBannerAd()
	{
		if (PlayerPrefs.GetInt("noAds") == 1)
		{
            HZBannerAd.Destroy();
            return;
		}
		
		if(BannerRemoteSetting.instance.BannerEnabled())
			HZBannerAd.ShowWithOptions(new HZBannerShowOptions { Position = HZBannerShowOptions.POSITION_BOTTOM });
	}
	#endregion

	/// <summary>
	/// Stored as DateTime.ToBinary text. With no stored value, "0" decodes to DateTime.MinValue, so
	/// the cooldown counts as already passed.
	/// </summary>
	public static DateTime NextInterstitial
	{
		get
		{
			return  DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastInterstitial", "0")));
		}
		set
		{
			PlayerPrefs.SetString("LastInterstitial", value.ToBinary().ToString());
		}
	}
	static bool hasInit = false;
	static AdManager inst;
	static HeyzapAds.NetworkCallbackListener sk;
	DebugLogging logger = new DebugLogging(DebugLogging.DebugTypes.Console);

}
