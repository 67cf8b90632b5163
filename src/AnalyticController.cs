/*
 * Singleton that reports which source a rewarded ad was watched from as a RewardAddedWatched
 * analytics event; any later copy destroys its own component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticController : MonoBehaviour
{
	public static AnalyticController instance;

	void Awake()
	{
		if (!instance)
			instance = this;
		else
			Destroy(this);
	}

	public void WatchedAdType(string adType)
	{
		Dictionary<string, object> rewardAdded = new Dictionary<string, object>();

		rewardAdded.Add("WatchedAdFrom", adType);

		Analytics.CustomEvent("RewardAddedWatched", rewardAdded);

		Debug.Log($"Watched: {adType}");
	}
}
