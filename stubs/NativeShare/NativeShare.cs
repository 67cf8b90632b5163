// Stand-in for the NativeShare plugin, not the plugin: records and logs what would go to the share sheet.
using System.Collections.Generic;
using UnityEngine;

public static class NativeShare
{
	public static readonly List<(string Body, string FilePath)> Shares = new List<(string, string)>();

	public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
	{
		Shares.Add((body, filePath));
		Debug.Log("Share: " + body + " " + filePath);
	}

	public static void Reset() { Shares.Clear(); }
}
