// Stand-in for the Heyzap ad SDK, not the SDK: a few mediated networks come up on Start, a fetch loads
// an ad at once, and Show plays it out through the listeners in the order a finished ad gives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public delegate void NetworkCallbackListener(string network, string callback);

		// Test-only controls: whether networks come up on Start, and whether fetches fail.
		public static bool NetworksComeUp = true, FetchesFail;

		static NetworkCallbackListener networkListener;
		internal static readonly List<string> networks = new List<string>();

		public static void Start(string publisherId, int flags)
		{
			Debug.Log("Heyzap started: " + publisherId);
			if (NetworksComeUp)
				foreach (string network in new[] { "admob", "vungle", "unityads" })
				{
					networks.Add(network);
					Callback(network, "initialized");
				}
		}

		public static void SetNetworkCallbackListener(NetworkCallbackListener listener) { networkListener = listener; }
		public static bool IsNetworkInitialized(string network) { return networks.Contains(network); }
		public static void ShowMediationTestSuite() { Debug.Log("Heyzap mediation test suite: " + string.Join(", ", networks)); }
		internal static void Callback(string network, string callback) { networkListener?.Invoke(network, callback); }

		public static void Reset()
		{
			NetworksComeUp = true;
			FetchesFail = HZIncentivizedAd.SkipNext = false;
			networks.Clear();
			networkListener = null;
			HZInterstitialAd.unit = new AdUnit();
			HZIncentivizedAd.unit = new AdUnit();
			HZBannerAd.Destroy();
		}
	}

	// One ad type: the network whose ad is loaded (null when none) and the display listener.
	class AdUnit
	{
		internal Action<string, string> listener;
		string network;
		bool fetching;

		internal bool Available { get { return network != null; } }

		internal void Fetch()
		{
			// A fetch asked for while one is under way is dropped.
			if (fetching)
				return;
			fetching = true;
			network = HeyzapAds.FetchesFail || HeyzapAds.networks.Count == 0 ? null : HeyzapAds.networks[0];
			if (network == null)
				Say("fetch_failed");
			fetching = false;
		}

		internal void Show(bool rewarded)
		{
			string served = network;
			if (served == null)
				return;
			network = null;
			Say("show");
			HeyzapAds.Callback(served, "show");
			Say("audio_starting");
			if (rewarded)
			{
				string result = HZIncentivizedAd.SkipNext ? "incentivized_result_incomplete" : "incentivized_result_complete";
				HZIncentivizedAd.SkipNext = false;
				Say(result);
				HeyzapAds.Callback(served, result);
			}
			Say("audio_finished");
			Say("hide");
			HeyzapAds.Callback(served, "dismiss");
		}

		void Say(string state) { listener?.Invoke(state, "default"); }
	}

	public static class HZInterstitialAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		internal static AdUnit unit = new AdUnit();

		public static void Fetch() { unit.Fetch(); }
		public static bool IsAvailable() { return unit.Available; }
		public static void Show() { unit.Show(false); }
		public static void SetDisplayListener(AdDisplayListener listener) { unit.listener = listener.Invoke; }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);
		// Test-only control: the next rewarded ad is closed before it ends.
		public static bool SkipNext;
		internal static AdUnit unit = new AdUnit();

		public static void Fetch() { unit.Fetch(); }
		public static bool IsAvailable() { return unit.Available; }
		public static void Show() { unit.Show(true); }
		public static void SetDisplayListener(AdDisplayListener listener) { unit.listener = listener.Invoke; }
	}

	public static class HZBannerAd
	{
		// Whether a banner is on screen, and where.
		public static bool Shown;
		public static string Position;

		public static void ShowWithOptions(HZBannerShowOptions options)
		{
			Shown = true;
			Position = options.Position;
			Debug.Log("Heyzap banner shown: " + Position);
		}

		public static void Destroy()
		{
			Shown = false;
			Position = null;
		}
	}

	public class HZBannerShowOptions
	{
		public const string POSITION_BOTTOM = "bottom";
		public string Position = POSITION_BOTTOM;
	}
}
