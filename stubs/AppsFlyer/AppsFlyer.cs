// Stand-in for the AppsFlyer attribution SDK, not the SDK: records the events and receipt checks it
// is given in lists that tests read, and logs them.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> Events = new List<string>();
	public static readonly List<(string Json, string Signature, string Price, string Currency)> Receipts = new List<(string, string, string, string)>();

	public static void setAppsFlyerKey(string key) { }
	public static void setIsDebug(bool debug) { }
	public static void setAppID(string appId) { }
	public static void setCollectIMEI(bool collect) { }
	public static void init(string devKey, string callbackObject) { Debug.Log("AppsFlyer init"); }
	public static void createValidateInAppListener(string callbackObject, string onSuccess, string onFailure) { }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Events.Add(eventName);
		Debug.Log("AppsFlyer event: " + eventName);
	}

	public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams)
	{
		Receipts.Add((purchaseData, signature, price, currency));
		Debug.Log("AppsFlyer receipt check: " + price + " " + currency);
	}

	public static void Reset()
	{
		Events.Clear();
		Receipts.Clear();
	}
}
