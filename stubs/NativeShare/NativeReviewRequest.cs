// Stand-in for the native review request plugin, not the plugin: counts and logs review requests.
using UnityEngine;

public static class NativeReviewRequest
{
	public static int Requests;

	public static void RequestReview()
	{
		Requests++;
		Debug.Log("Review requested");
	}

	public static void Reset() { Requests = 0; }
}
